// Stand-in for Unity's engine (UnityEngine): time, input, the application, sound and the frame loop
// that the Unity player runs. Nothing is rendered and no sound is made; whoever drives the frames
// (the example, or a test) feeds the input through PlayerLoop.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        internal static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        internal static bool LeftButtonDown;

        public static float GetAxis(string axisName)
        {
            return Axes.TryGetValue(axisName, out float value) ? value : 0;
        }

        /// <summary>True only in the frame that the button went down in.</summary>
        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && LeftButtonDown;
        }
    }

    public static class Application
    {
        public static event System.Action quitting;

        public static void Quit()
        {
            quitting?.Invoke();
        }
    }

    /// <summary>Keeps whether it plays; a device would make the sound.</summary>
    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void UnPause()
        {
            isPlaying = true;
        }
    }

    /// <summary>
    /// The Unity player's part: runs the frames and takes the user's input. A frame sends the mouse
    /// messages, then Start to each behaviour not yet started, then Update to every behaviour of an
    /// active object, then takes the destroyed objects out of the scene.
    /// </summary>
    public static class PlayerLoop
    {
        /// <summary>The pitch tile (x, z) under the pointer, or null when the pointer is off the pitch.</summary>
        public static (int X, int Z)? Pointer;
        static GameObject hovered;
        static readonly List<GameObject> toDestroy = new List<GameObject>();

        /// <summary>Unloads every object and lets go of all input, as loading a scene does.</summary>
        public static void NewScene()
        {
            foreach (GameObject gameObject in GameObject.Scene.ToList())
            {
                gameObject.Remove();
            }
            toDestroy.Clear();
            Input.Axes.Clear();
            Input.LeftButtonDown = false;
            Pointer = null;
            hovered = null;
        }

        public static void HoldAxis(string axisName, float value)
        {
            Input.Axes[axisName] = value;
        }

        /// <summary>The left button goes down at the pointer in the next frame.</summary>
        public static void PressLeftButton()
        {
            Input.LeftButtonDown = true;
        }

        public static void RunFrame(float step)
        {
            Time.deltaTime = step;
            SendMouseMessages();
            List<MonoBehaviour> behaviours = GameObject.Scene.Where(o => o.activeInHierarchy)
                .SelectMany(o => o.Components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.Started))
            {
                behaviour.Started = true;
                behaviour.Send("Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.gameObject.Destroyed && b.gameObject.activeInHierarchy))
            {
                behaviour.Send("Update");
            }
            foreach (GameObject gameObject in toDestroy.Where(o => !o.Destroyed))
            {
                gameObject.Remove();
            }
            toDestroy.Clear();
            Input.LeftButtonDown = false;
        }

        internal static void Destroy(GameObject gameObject)
        {
            toDestroy.Add(gameObject);
        }

        /// <summary>
        /// The pointer stands over the active object at (x, z) that handles OnMouseOver; it gets
        /// OnMouseOver each frame, and OnMouseExit when the pointer leaves it.
        /// </summary>
        static void SendMouseMessages()
        {
            GameObject hit = Pointer is (int x, int z)
                ? GameObject.Scene.FirstOrDefault(o => o.activeInHierarchy
                    && System.Math.Round(o.transform.position.x) == x
                    && System.Math.Round(o.transform.position.z) == z
                    && o.Components.OfType<MonoBehaviour>().Any(b => b.Handler("OnMouseOver") != null))
                : null;
            if (hovered != null && hovered != hit && !hovered.Destroyed)
            {
                hovered.SendToBehaviours("OnMouseExit");
            }
            hovered = hit;
            hit?.SendToBehaviours("OnMouseOver");
        }
    }
}
