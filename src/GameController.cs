/*
 * Owns the scene objects of a match: the ball, one buffle per player, and the selectable tiles and
 * path markers. All are spawned under PitchParent and tracked in lists or the BufflesInPlay map so
 * they can be found or destroyed later. Start loads the fixed teams through DataLoader and spawns
 * their buffles. After a goal, ReDeploy destroys every buffle, tile and marker, resets each
 * player's turn flags, tile and facing, picks the side to move and spawns fresh buffles.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameController : MonoBehaviour
{
    public GameObject BallPrefab;
    public GameObject PathMarkerPrefab;
    public GameObject HomeBufflePrefab;
    public GameObject AwayBufflePrefab;
    public GameObject PitchParent;
    public GameObject TilePrefab;
    public AudioSource MusicSource;
    public UIBehaviour UI;
    public GameObject TheBall;
    /// <summary>
    /// Every tile made by DeployTile, so ClearTiles can destroy them together.
    /// </summary>
    public List<GameObject> TilesInPlay = new List<GameObject>();
    public List<GameObject> MarkersInPlay = new List<GameObject>();
    /// <summary>
    /// Maps each player to its buffle. Dictionary.Add throws on a repeated player, so ReDeploy
    /// clears the map before deploying again.
    /// </summary>
    public Dictionary<Player, BuffleBehaviour> BufflesInPlay = new Dictionary<Player, BuffleBehaviour>();
    public PlayStates LastPlayState = PlayStates.SPLASH;
    public PlayerStates LastPlayerState = PlayerStates.NONE;
    public void ShowBall(Pos2d pos)
    {
        TheBall.SetActive(true);
        // Height 0 is tile level; BuffleBehaviour then moves the ball toward its target at height
        // 1.
        TheBall.transform.position = new Vector3(pos.X, 0, pos.Z);
    }
    public void HideBall()
    {
        TheBall.SetActive(false);
    }
    public static GameController Instance
    {
        get
        {
            // Searches for the object named GameController on every access, so the scene needs an
            // active object of that name carrying this component.
            return GameObject.Find("GameController").GetComponent<GameController>();
        }
    }

    void Awake()
    {

    }
    public void ClearMarkers()
    {
        foreach (var marker in MarkersInPlay)
        {
            // Destroy takes effect at the end of the frame, while the list is emptied right away.
            GameObject.Destroy(marker);
        }
        MarkersInPlay.Clear();
    }

    public void ClearTiles()
    {
        foreach (var tile in TilesInPlay)
        {
            GameObject.Destroy(tile);
        }
        TilesInPlay.Clear();
    }
    public BuffleBehaviour DeployBuffle(Player player, bool home)
    {
        var prefab = (home ? HomeBufflePrefab : AwayBufflePrefab);
        var newbuff = Instantiate(prefab, PitchParent.transform);
        // Buffles stand at height 1 over their grid tile, the same y that BuffleBehaviour moves
        // them at.
        newbuff.transform.position = new Vector3(player.PosX, 1, player.PosZ);
        var buffleBehaviour = newbuff.GetComponent<BuffleBehaviour>();
        buffleBehaviour.CurrentPlayer = player;
        BufflesInPlay.Add(player, buffleBehaviour);
        return buffleBehaviour;
    }
    public List<TileBehaviour> DeployTiles(List<Pos2d> positions)
    {
        List<TileBehaviour> result = new List<TileBehaviour>();
        foreach (var pos in positions)
        {
            result.Add(DeployTile(pos));
        }
        return result;
    }
    public TileBehaviour DeployTile(Pos2d pos)
    {
        var newtile = Instantiate(TilePrefab, PitchParent.transform);
        newtile.transform.position = new Vector3(pos.X, 0, pos.Z);
        TilesInPlay.Add(newtile);
        TileBehaviour tileBr = newtile.GetComponent<TileBehaviour>();
        tileBr.TilePosition = pos;
        return tileBr;
    }
    public List<GameObject> DeployPathMarkers(List<Pos2d> positions)
    {
        List<GameObject> result = new List<GameObject>();
        foreach(var pos in positions)
        {
            result.Add(DeployPathMarker(pos));
        }
        return result;
    }
    public GameObject DeployPathMarker(Pos2d pos)
    {
        var newmarker = Instantiate(PathMarkerPrefab, PitchParent.transform);
        newmarker.transform.position = new Vector3(pos.X, 0, pos.Z);
        MarkersInPlay.Add(newmarker);
        return newmarker;
    }
    // Start is called before the first frame update
    void Start()
    {
        // Teams must exist before the loops below read HomeTeam and AwayTeam, so loading comes
        // first.
        DataLoader.Load();
        // Keeps this controller alive across scene loads.
        GameObject.DontDestroyOnLoad(this.gameObject);
        GameState GLOBALS = GameState.Instance;
        foreach (var Player in GLOBALS.HomeTeam.Players)
        {
            DeployBuffle(Player, true);
        }
        foreach (var Player in GLOBALS.AwayTeam.Players)
        {
            DeployBuffle(Player, false);
        }

    }
    public void ReDeploy(bool homePosession)
    {
        foreach (var buffpair in BufflesInPlay)
        {
            // Each old buffle is destroyed at the end of this frame, including the one whose Shoot
            // called ReDeploy.
            GameObject.Destroy(buffpair.Value.gameObject);
        }
        BufflesInPlay.Clear();
        GameState GLOBALS = GameState.Instance;
        ClearMarkers();
        ClearTiles();
        // homePosession true gives the home side the turn with Diego on the ball; false gives the
        // away side the turn with Lothar on the ball.
        GLOBALS.BallInPosession = true;
        if (homePosession)
        {
            GLOBALS.CurrentTeam = GLOBALS.HomeTeam;
            GLOBALS.CurrentPlayState = PlayStates.HOMETURN;
        }
        else
        {
            GLOBALS.CurrentTeam = GLOBALS.AwayTeam;
            GLOBALS.CurrentPlayState = PlayStates.AWAYTURN;
        }
        foreach (var Player in GLOBALS.HomeTeam.Players)
        {
            Player.HasActed = false;
            Player.HasMoved = false;
            // Players are matched by Name against the same tiles DataLoader uses, and a name that
            // matches none keeps its current tile.
            if (Player.Name == "Franco")
            {
                Player.PosX = 1;
                Player.PosZ = 4;
                Player.CurrentFacing = Facing.EAST;
            }
            if (Player.Name == "Roberto")
            {
                Player.PosX = 4;
                Player.PosZ = 5;
                Player.CurrentFacing = Facing.EAST;
            }
            if (Player.Name == "Diego")
            {
                Player.PosX = 4;
                Player.PosZ = 2;
                Player.CurrentFacing = Facing.EAST;
                if (homePosession)
                {
                    GLOBALS.PlayerInPosession = Player;
                }
            }
            DeployBuffle(Player, true);
        }
        foreach (var Player in GLOBALS.AwayTeam.Players)
        {
            Player.HasActed = false;
            Player.HasMoved = false;
            if (Player.Name == "Paolo")
            {
                Player.PosX = 10;
                Player.PosZ = 3;
                Player.CurrentFacing = Facing.WEST;
            }
            if (Player.Name == "Lothar")
            {
                Player.PosX = 7;
                Player.PosZ = 5;
                Player.CurrentFacing = Facing.WEST;
                if (!homePosession)
                {
                    GLOBALS.PlayerInPosession = Player;
                }
            }
            if (Player.Name == "Johan")
            {
                Player.PosX = 7;
                Player.PosZ = 2;
                Player.CurrentFacing = Facing.WEST;
            }
            DeployBuffle(Player, false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        GameState GLOBALS = GameState.Instance;
        // Copies of this frame's play and player state; nothing in this class reads them back.
        LastPlayState = GLOBALS.CurrentPlayState;
        LastPlayerState = GLOBALS.CurrentPlayerState;
    }
}
