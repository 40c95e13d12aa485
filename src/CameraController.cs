/*
 * Moves the camera to its menu or play pose whenever GameState's play state changes. Outside the
 * menu, it pans across the pitch with the Horizontal and Vertical input axes, kept inside a fixed
 * x and z box.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public Vector3 MenuPosition = new Vector3(6, 8, -3);
    public Vector3 MenuRotation = new Vector3(30, 0, 0);
    public Vector3 GamePosition = new Vector3(6, 8, -1);
    public Vector3 GameRotation = new Vector3(60, 0, 0);
    /// <summary>
    /// World units per second at full axis deflection: holding Horizontal at 1 for two seconds
    /// moves the camera 1 unit along x.
    /// </summary>
    public float Speed = 0.5f;
    public float MinX = 1, MaxX = 12;
    public float MinZ = -1, MaxZ = 3;
    /// <summary>
    /// Starts as SPLASH, so the first frame in any other state snaps the camera to its menu or game
    /// pose.
    /// </summary>
    PlayStates lastState = PlayStates.SPLASH;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (lastState != GameState.Instance.CurrentPlayState)
        {
            if(GameState.Instance.CurrentPlayState == PlayStates.MENU)
            {
                transform.position = MenuPosition;
                transform.eulerAngles = MenuRotation;
            }
            else
            {
                transform.position = GamePosition;
                transform.eulerAngles = GameRotation;
            }
            lastState = GameState.Instance.CurrentPlayState;
        }
        if (GameState.Instance.CurrentPlayState != PlayStates.MENU)
        {
            // Vertical input moves along z and Horizontal along x.
            var vAxis = Input.GetAxis("Vertical");
            var hAxis = Input.GetAxis("Horizontal");
            // With no input the clamping is skipped as well, so the box applies only after a pan.
            if(System.Math.Abs(vAxis) + System.Math.Abs(hAxis) > 0)
            {
                float delta = Time.deltaTime * Speed;
                hAxis = hAxis * delta;
                vAxis = vAxis * delta;
                transform.Translate(hAxis, 0, vAxis, Space.World);
                var x = transform.position.x;
                var y = transform.position.y;
                var z = transform.position.z;
                if(x < MinX)
                {
                    transform.position = new Vector3(MinX, y, z);
                    // x is updated after its clamp so the z clamps below write back the corrected
                    // x: a pan to (12.4, 8, 3.2) ends at (12, 8, 3).
                    x = MinX;
                }
                if (x > MaxX)
                {
                    transform.position = new Vector3(MaxX, y, z);
                    x = MaxX;
                }
                if (z < MinZ)
                {
                    transform.position = new Vector3(x, y, MinZ);
                    z = MinZ;
                }
                if (z > MaxZ)
                {
                    transform.position = new Vector3(x, y, MaxZ);
                    z = MaxZ;
                }
            }
        }
    }
}
