using UnityEngine;
public class TileBehaviour : MonoBehaviour
{
    public Pos2d TilePosition;
    public GameObject SelectedObject;
    // Start is called before the first frame update
    void Start()
    {
        SelectedObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Called every frame while the cursor is over the tile's collider, so hover is reported each
    /// frame.
    /// </summary>
    void OnMouseOver()
    {
        SelectedObject.SetActive(true);
        GameState.Instance.HoverTile(this);
        if (Input.GetMouseButtonDown(0))
        {
            // A click counts only on the frame the left button goes down.
            GameState.Instance.ChoseTile(this);
        }
    }

    void OnMouseExit()
    {
        SelectedObject.SetActive(false);
        GameState.Instance.LeaveTile(this);
    }
}
