using UnityEngine;

public class PitchBehaviour : MonoBehaviour
{
    /// <summary>
    /// Found by name each time; the scene object must be called Pitch.
    /// </summary>
    public static PitchBehaviour Instance
    {
        get
        {
            return GameObject.Find("Pitch").GetComponent<PitchBehaviour>();
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(GameState.Instance.CurrentPlayState == PlayStates.MENU)
        {
            // In the menu the pitch spins about the point (6, 0, 4) at 45 degrees per second.
            transform.RotateAround(new Vector3(6, 0, 4), Vector3.up, 45 * Time.deltaTime);
        }
        else
        {
            // Any other state resets the pitch to the origin at once, undoing the menu spin.
            transform.eulerAngles = Vector3.zero;
            transform.position = Vector3.zero;
        }
    }
}
