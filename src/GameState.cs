/*
 * Holds the match state for a turn-based, grid-based ball game and drives the current player's
 * actions through a small input-mode machine. A Start method sets the mode and shows candidate
 * tiles through GameController. HoverTile then draws the ball line and stores the success
 * percentage in LastComputedSuccess. ChoseTile hands the clicked tile to a Begin method, and a
 * Resolve call rolls against that stored percentage. Turn order lives in CurrentTeam and
 * CurrentPlayerIndex, which StartGame must set before GetCurrentPlayer works, while all grid
 * geometry comes from PathfindingHelpers.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameState
{
    /// <summary>
    /// About √2, the same cost Distance returns for one diagonal step; orthogonal steps cost 1.
    /// </summary>
    public const float MOVE_COST_DIAGONAL = 1.4142f;

    /// <summary>
    /// Pitch size in tiles: valid X runs 0..11 and valid Z runs 0..7, as GetAdjacentTiles and the
    /// map arrays assume.
    /// </summary>
    public const int PITCH_LENGTH = 12;
    public const int PITCH_WIDTH = 8;

    /// <summary>
    /// Paired offsets for the eight neighbours, read together by index; index 0 is (-1, +1) and
    /// index 4 is (+1, 0). The order decides which neighbour BackFormPath keeps when costs are
    /// equal.
    /// </summary>
    public static int[] AdjacencyX = new int[] { -1, 0, 1, -1, 1, -1, 0, 1 };
    public static int[] AdjacencyZ = new int[] { 1, 1, 1, 0, 0, -1, -1, -1 };

    /// <summary>
    /// Shared across all instances; GetPlayerId hands out 0, 1, 2 and so on in call order.
    /// </summary>
    public static int NextPlayerId = 0;

    public Pos2d BallPosition;
    public Team CurrentTeam;
    /// <summary>
    /// Success chance as a whole percentage, written by GetSuccess and read by TrySuccess, so a
    /// Resolve call rolls against whatever the most recent hover computed.
    /// </summary>
    public int LastComputedSuccess;

    // Information
    public int HomeGoals = 0;
    public int AwayGoals = 0;
    public int TurnNumber = 1;

    public Team HomeTeam = null;
    public Team AwayTeam = null;

    public bool BallInPosession = false;
    /// <summary>
    /// Holder of the ball; GetTackleTargets only offers an opponent that matches this reference,
    /// and the tackle chance reads its Control.
    /// </summary>
    public Player PlayerInPosession = null;

    /// <summary>
    /// Index into CurrentTeam.Players; it stays -1 until StartGame sets 0, so GetCurrentPlayer
    /// cannot be used before then.
    /// </summary>
    public int CurrentPlayerIndex = -1;

    // FSM
    public PlayStates CurrentPlayState = PlayStates.MENU;
    public PlayerStates CurrentPlayerState = PlayerStates.NONE;
    public bool InAnimation = false;

    /// <summary>
    /// Set by GetSuccess to the first opposing player found covering the ball's path.
    /// </summary>
    public Player BlockingPlayer = null;

    /// <summary>
    /// Mode that SetBusy(false) returns to.
    /// </summary>
    public PlayerStates SavedState = PlayerStates.NONE;

    private static GameState _instance = null;
    /// <summary>
    /// Lazily created single shared instance; the public constructor still allows others.
    /// </summary>
    public static GameState Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameState();
            }
            return _instance;
        }
    }

    public GameState()
    {
    }

    /// <summary>
    /// Builds the step path to pos from the current player's reachable tiles and passes it to that
    /// player's BufflesInPlay entry. pos should be a tile that StartMove deployed, because
    /// BackFormPath descends a cost map that is only filled for reachable tiles.
    /// </summary>
    public void BeginMove(Pos2d pos)
    {
        GameController.Instance.ClearTiles();

        List<Pos2d> path = PathfindingHelpers.GetPathToMove(this,
                                                            GetCurrentPlayer(),
                                                            pos);

        GameController.Instance.BufflesInPlay[GetCurrentPlayer()].StartMoving(path);
    }

    /// <summary>
    /// Clears the aiming visuals and hands the target tile to the current player's BufflesInPlay
    /// entry; no success roll happens here.
    /// </summary>
    public void BeginPass(Pos2d pos)
    {
        GameController.Instance.ClearTiles();
        GameController.Instance.ClearMarkers();

        GameController.Instance.BufflesInPlay[GetCurrentPlayer()].StartPassing(pos);
    }

    public void BeginShoot(Pos2d pos)
    {
        GameController.Instance.ClearTiles();
        GameController.Instance.ClearMarkers();

        GameController.Instance.BufflesInPlay[GetCurrentPlayer()].StartShooting(pos);
    }

    public void BeginTackle(Pos2d pos)
    {
        GameController.Instance.ClearTiles();
        GameController.Instance.ClearMarkers();

        GameController.Instance.BufflesInPlay[GetCurrentPlayer()].StartTackling(pos);
    }

    /// <summary>
    /// Rolls against LastComputedSuccess; on success the current player becomes PlayerInPosession,
    /// and the UI is told the outcome either way.
    /// </summary>
    public bool ResolveTackle()
    {
        bool success = TrySuccess();
        if (success)
        {
            PlayerInPosession = GetCurrentPlayer();
            GameController.Instance.UI.ShowSucceded();
        }
        else
        {
            GameController.Instance.UI.ShowFailed();
        }
        return success;
    }

    /// <summary>
    /// Same roll as the other Resolve methods, but with no UI feedback and no change of possession.
    /// </summary>
    public bool ResolveShot()
    {
        return TrySuccess();
    }

    /// <summary>
    /// Only reports the outcome; possession is not changed here.
    /// </summary>
    public bool ResolvePass()
    {
        bool success = TrySuccess();
        if (success)
        {
            GameController.Instance.UI.ShowSucceded();
        }
        else
        {
            GameController.Instance.UI.ShowFailed();
        }
        return success;
    }

    /// <summary>
    /// Shifts basic by 0.05 per point of difference, with no clamping. Example: action 7 against
    /// stopper 5 from basic 0.5 gives 0.6, and action 2 against stopper 5 gives 0.35.
    /// </summary>
    public float CompareStats(int action, int stopper, float basic)
    {
        int delta = action - stopper;
        basic += 0.05f * delta;

        return basic;
    }

    /// <summary>
    /// Computes the percentage for the current mode from the cells the ball crosses and stores it
    /// in LastComputedSuccess. Distinct opposing players covering any path cell count as blockers,
    /// and each one multiplies the chance by its own CompareStats factor.
    /// </summary>
    public int GetSuccess(List<Pos2d> path)
    {
        Player curr = GetCurrentPlayer();
        List<Player> blockers = new List<Player>();
        foreach (Pos2d pos in path) {
            Player possibleBlocker = PathfindingHelpers.GetPlayerCoveringPosition(this,
                                                                                  pos);
            // The covering player may be a teammate, including the current player itself, so its
            // team is checked; Contains stops a player who covers several cells from counting
            // twice.
            if (possibleBlocker != null && possibleBlocker.CurrentTeam != curr.CurrentTeam && !blockers.Contains(possibleBlocker)) {
                blockers.Add(possibleBlocker);
            }
        }

        bool blocked = false;
        if (blockers.Count > 0) {
            BlockingPlayer = blockers[0];
            blocked = true;
        }

        // Pass: an unblocked pass is certain; otherwise each blocker contributes a factor from
        // base 0.5. Example: two blockers whose Interception equals the passer's Passing give 0.5
        // × 0.5 = 0.25, so 25.
        if (CurrentPlayerState == PlayerStates.PASS) {
            if (!blocked) {
                LastComputedSuccess = 100;
            } else {
                float basicChance = 1;
                foreach (Player blocker in blockers) {
                    basicChance *= CompareStats(curr.Passing,
                                                blocker.Interception,
                                                0.5f);
                }
                // Clamping keeps the result between 10 and 100 percent whatever the stat gaps.
                if (basicChance < 0.1f) {
                    basicChance = 0.1f;
                }
                if (basicChance > 1) {
                    basicChance = 1;
                }

                LastComputedSuccess = Mathf.FloorToInt(basicChance * 100);
            }
        }
        else if (CurrentPlayerState == PlayerStates.SHOOT) {
            // Shot: works like a pass, but each blocker starts from 0.3, so one evenly matched
            // blocker gives 30.
            if (!blocked) {
                LastComputedSuccess = 100;
            } else {
                float basicChance = 1;
                foreach (Player blocker in blockers)
                {
                    basicChance *= CompareStats(curr.Shooting,
                                                blocker.Interception,
                                                0.3f);
                }
                if (basicChance < 0.1f)
                {
                    basicChance = 0.1f;
                }
                if (basicChance > 1)
                {
                    basicChance = 1;
                }

                LastComputedSuccess = Mathf.FloorToInt(basicChance * 100);
            }

            // Closeness bonus, measured from the shooter to the last crossed cell; the steps add
            // up, so distance 1 earns 5 + 10 + 15 + 25 = 55 and distance 2 earns 5 + 10 = 15.
            // Example: a shooter at (9,3) aiming at (12,3) crosses (10,3) and (11,3), which is
            // distance 2.
            if (path.Count > 0)
            {
                float dist = PathfindingHelpers.Distance(path[path.Count - 1],
                                                         new Pos2d(curr.PosX,
                                                                   curr.PosZ));
                if (dist < 4)
                {
                    LastComputedSuccess += 5;
                }

                if (dist < 3)
                {
                    LastComputedSuccess += 10;
                }

                if (dist < 2)
                {
                    LastComputedSuccess += 15;
                }

                if (dist <= 1)
                {
                    LastComputedSuccess += 25;
                }
            }
            else
            {
                // An empty path means the target is next to the shooter, so no cell lies between
                // them.
                LastComputedSuccess += 25;
            }

            // The bonuses can push the value past 100, so the shot is capped here.
            if (LastComputedSuccess > 100)
            {
                LastComputedSuccess = 100;
            }
        }
        else if (CurrentPlayerState == PlayerStates.TACKLE)
        {
            // The tackle chance ignores path blockers: Tackling is set against the ball holder's
            // Control from base 0.6, so equal stats give 60. PlayerInPosession must be set.
            Player defender = PlayerInPosession;

            float basicChance = 1;
            basicChance *= CompareStats(curr.Tackling,
                                        defender.Control,
                                        0.6f);
            if (basicChance < 0.1f)
            {
                basicChance = 0.1f;
            }
            if (basicChance > 1)
            {
                basicChance = 1;
            }

            LastComputedSuccess = Mathf.FloorToInt(basicChance * 100);
        }
        else
        {
            // Any other mode, such as MOVE, reports 1 percent.
            LastComputedSuccess = 1;
        }

        return LastComputedSuccess;
    }

    /// <summary>
    /// Random.Range with int bounds excludes the maximum, so roll runs 1..100; a stored 100 always
    /// succeeds and a stored 1 succeeds once in a hundred.
    /// </summary>
    public bool TrySuccess()
    {
        int roll = Random.Range(0, 100) + 1;
        return roll <= LastComputedSuccess;
    }

    /// <summary>
    /// Only aiming modes react. The straight ball line to the hovered tile is drawn and its
    /// percentage shown, which also sets LastComputedSuccess for the click that follows.
    /// </summary>
    public void HoverTile(TileBehaviour tile)
    {
        if (CurrentPlayerState == PlayerStates.PASS
            || CurrentPlayerState == PlayerStates.SHOOT
            || CurrentPlayerState == PlayerStates.TACKLE)
        {
            Player p = GetCurrentPlayer();
            GameController.Instance.ClearMarkers();
            List<Pos2d> path = PathfindingHelpers.GetBallPath(new Pos2d(p.PosX, p.PosZ),
                                                              tile.TilePosition);

            GameController.Instance.DeployPathMarkers(path);

            int success = GetSuccess(path);

            GameController.Instance.UI.ShowSuccess(success);
        }
    }

    /// <summary>
    /// Pass and shoot aiming undo what HoverTile drew.
    /// </summary>
    public void LeaveTile(TileBehaviour tile)
    {
        if (CurrentPlayerState == PlayerStates.PASS
            || CurrentPlayerState == PlayerStates.SHOOT)
        {
            GameController.Instance.ClearMarkers();
            GameController.Instance.UI.HideSuccess();
        }
    }

    /// <summary>
    /// Dispatches the clicked tile to the Begin method for the current mode; NONE and BUSY ignore
    /// the click.
    /// </summary>
    public void ChoseTile(TileBehaviour tile)
    {
        Pos2d pos = tile.TilePosition;

        if (CurrentPlayerState == PlayerStates.MOVE)
        {
            BeginMove(pos);
        }
        else if (CurrentPlayerState == PlayerStates.PASS)
        {
            GameController.Instance.UI.HideSuccess();
            BeginPass(pos);
            GameController.Instance.ClearMarkers();
        }
        else if (CurrentPlayerState == PlayerStates.SHOOT)
        {
            BeginShoot(pos);
            GameController.Instance.ClearMarkers();
            GameController.Instance.UI.HideSuccess();
        }
        else if (CurrentPlayerState == PlayerStates.TACKLE)
        {
            BeginTackle(pos);
            GameController.Instance.ClearMarkers();
            GameController.Instance.UI.HideSuccess();
        }
    }

    /// <summary>
    /// Calls must alternate. Two busy calls in a row would save BUSY itself, and SetBusy(false)
    /// would then stay BUSY.
    /// </summary>
    public void SetBusy(bool busy)
    {
        if (busy)
        {
            SavedState = CurrentPlayerState;
            CurrentPlayerState = PlayerStates.BUSY;
        }
        else
        {
            CurrentPlayerState = SavedState;
        }
    }

    /// <summary>
    /// Each Start method sets the mode before deploying tiles, so later hover and click events are
    /// routed to that action.
    /// </summary>
    public void StartShoot()
    {
        CurrentPlayerState = PlayerStates.SHOOT;

        GameController.Instance.ClearTiles();
        GameController.Instance.ClearMarkers();

        Player curr = GetCurrentPlayer();

        List<Pos2d> target = PathfindingHelpers.GetShootTargets(this,
                                                                curr);

        GameController.Instance.DeployTiles(target);
    }

    public void StartTackle()
    {
        CurrentPlayerState = PlayerStates.TACKLE;

        GameController.Instance.ClearTiles();
        GameController.Instance.ClearMarkers();

        Player curr = GetCurrentPlayer();

        List<Pos2d> target = PathfindingHelpers.GetTackleTargets(this,
                                                                 curr);

        GameController.Instance.DeployTiles(target);
    }

    public void StartPass()
    {
        CurrentPlayerState = PlayerStates.PASS;

        GameController.Instance.ClearTiles();
        GameController.Instance.ClearMarkers();

        Player curr = GetCurrentPlayer();

        List<Pos2d> target = PathfindingHelpers.GetPassTargets(this,
                                                               curr);

        GameController.Instance.DeployTiles(target);
    }

    /// <summary>
    /// Reachable tiles come from the player's Speed budget, with every occupied tile blocked.
    /// </summary>
    public void StartMove()
    {
        CurrentPlayerState = PlayerStates.MOVE;

        GameController.Instance.ClearTiles();
        GameController.Instance.ClearMarkers();

        Player curr = GetCurrentPlayer();

        List<Pos2d> viableMoves = PathfindingHelpers.GetViableMoves(this,
                                                                    curr.PosX,
                                                                    curr.PosZ,
                                                                    curr.Speed,
                                                                    curr.CurrentTeam.Id);

        GameController.Instance.DeployTiles(viableMoves);
    }

    /// <summary>
    /// Returns true once no player is left who has neither moved nor acted.
    /// </summary>
    public bool IsTurnOver()
    {
        int movablePlayers = 0;
        foreach (Player p in CurrentTeam.Players)
        {
            if (p.HasActed)
            {
                continue;
            }
            else if (!p.HasMoved)
            {
                movablePlayers += 1;
            }
        }

        return movablePlayers == 0;
    }

    /// <summary>
    /// Needs StartGame first and an index within the team's roster.
    /// </summary>
    public Player GetCurrentPlayer()
    {
        return CurrentTeam.Players[CurrentPlayerIndex];
    }

    /// <summary>
    /// Wraps backwards: index 0 in a four-player team becomes 3. Players who have already acted are
    /// not skipped.
    /// </summary>
    public void PreviousPlayer()
    {
        GameController.Instance.ClearTiles();
        CurrentPlayerState = PlayerStates.NONE;

        CurrentPlayerIndex -= 1;

        if (CurrentPlayerIndex < 0)
        {
            CurrentPlayerIndex += CurrentTeam.Players.Count;
        }
    }

    /// <summary>
    /// Wraps forwards with modulo: index 3 of four becomes 0.
    /// </summary>
    public void NextPlayer()
    {
        GameController.Instance.ClearTiles();
        CurrentPlayerState = PlayerStates.NONE;

        CurrentPlayerIndex = (CurrentPlayerIndex + 1) % CurrentTeam.Players.Count;
    }

    /// <summary>
    /// Hands the turn to the other team and restarts at its first player. It clears HasMoved and
    /// HasActed for that team only, so the outgoing team's flags stay until its next turn.
    /// </summary>
    public void EndTurn()
    {
        GameController.Instance.ClearTiles();
        if (CurrentTeam == HomeTeam)
        {
            CurrentTeam = AwayTeam;
            CurrentPlayState = PlayStates.AWAYTURN;
        }
        else
        {
            CurrentTeam = HomeTeam;
            CurrentPlayState = PlayStates.HOMETURN;
        }

        CurrentPlayerIndex = 0;

        foreach (Player p in CurrentTeam.Players)
        {
            p.HasMoved = false;
            p.HasActed = false;
        }
    }

    /// <summary>
    /// ConfirmSetup, StartTwoplayer and StartSingleplayer all start the match the same way.
    /// </summary>
    public void ConfirmSetup()
    {
        StartGame();
    }

    public void StartTwoplayer()
    {
        StartGame();
    }

    public void StartSingleplayer()
    {
        StartGame();
    }

    /// <summary>
    /// The home team always takes the first turn with its first player; HomeTeam must be assigned
    /// beforehand.
    /// </summary>
    public void StartGame()
    {
        CurrentPlayState = PlayStates.HOMETURN;
        CurrentTeam = HomeTeam;
        CurrentPlayerIndex = 0;
    }

    /// <summary>
    /// Places a loose ball on a tile and clears any holder.
    /// </summary>
    public void SetBallToPosition(int x, int z)
    {
        BallPosition = new Pos2d(x, z);

        BallInPosession = false;
        PlayerInPosession = null;
    }

    /// <summary>
    /// Marks p as the holder; BallPosition is not changed here.
    /// </summary>
    public void SetBallToPlayer(Player p)
    {
        BallInPosession = true;
        PlayerInPosession = p;
    }

    /// <summary>
    /// Post-increment: returns the current counter value, then advances it.
    /// </summary>
    public int GetPlayerId()
    {
        return NextPlayerId++;
    }

    public void Update()
    {
        
    }
}
