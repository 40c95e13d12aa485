// Stand-in for Unity's UI (UnityEngine.UI): what the HUD's texts and buttons hold. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    /// <summary>
    /// The stub's Button reacts to no pointer or key; its listeners run only when Invoke is called.
    /// </summary>
    public class Text : MonoBehaviour
    {
        public string text;
        public Color color;
    }

    public class Outline : MonoBehaviour
    {
        public Vector2 effectDistance;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            readonly List<System.Action> listeners = new List<System.Action>();

            public void AddListener(System.Action call)
            {
                listeners.Add(call);
            }

            public void Invoke()
            {
                foreach (System.Action call in listeners)
                {
                    call();
                }
            }
        }
    }
}
