/*
 * Animates one player's buffle on the pitch and carries its moves, passes, shots and tackles
 * through to the shared GameState. GameController sets CurrentPlayer. A Start* method then flags
 * the player as moving or acting and sets the game busy. Each frame, Update dispatches on
 * IsMoving, or on IsActing plus GameState.SavedState, to Move, Pass, Shoot or Tackle. These step
 * the buffle or the ball toward a grid tile and, once there, clear the flags, mark the player as
 * having moved or acted, release the busy state and hand on possession or score.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuffleBehaviour : MonoBehaviour
{
    public Player CurrentPlayer;
    public GameObject BuffleObject;
    public GameObject BallObject;
    public GameObject SelectedObject;
    /// <summary>
    /// Grid tile the flying ball heads for: the chosen tile when the pass or shot succeeds, or the
    /// blocking player's tile when it fails.
    /// </summary>
    public Pos2d BallTarget;
    public bool IsSetUp = false;
    /// <summary>
    /// Remaining waypoints of a move, nearest first; Move pops the head each time the buffle lands
    /// on it.
    /// </summary>
    public List<Pos2d> MovePath = new List<Pos2d>();
    /// <summary>
    /// Slerp fraction per second: at 60 frames a second, 6 * dt is 0.1, so each frame turns a tenth
    /// of the remaining angle.
    /// </summary>
    float turnSpeed = 6f;
    float moveSpeed = 4f;
    /// <summary>
    /// World units per second for the ball in Pass and Shoot; the buffle itself walks at moveSpeed.
    /// </summary>
    float passSpeed = 8f;
    /// <summary>
    /// Carries the outcome of StartShooting's resolve call to Shoot, which reads it when the ball
    /// lands.
    /// </summary>
    bool ActionFailed = false;
    // Start is called before the first frame update
    void Start()
    {

    }
    bool Reached(Pos2d target)
    {
        // Exact float comparison holds because Vector3.MoveTowards returns the target itself once
        // it is within one step, so Move ends exactly on the tile's x and z.
        return (transform.position.x == target.X && transform.position.z == target.Z);
    }
    public void StartPassing(Pos2d pos)
    {
        // The outcome is decided before the ball leaves. A failed pass is aimed at
        // BlockingPlayer's tile, so Pass later hands possession to whoever stands there.
        bool result = GameState.Instance.ResolvePass();
        CurrentPlayer.IsActing = true;
        GameState.Instance.SetBusy(true);
        if(result)
        {
            BallTarget = pos;
            ActionFailed = false;
        }
        else
        {
            ActionFailed = true;
            BallTarget = new Pos2d(GameState.Instance.BlockingPlayer.PosX,GameState.Instance.BlockingPlayer.PosZ);
        }
        // The ball appears at the passer's tile at height 0, and Pass or Shoot then moves it
        // toward BallTarget at height 1.
        GameController.Instance.ShowBall(new Pos2d(CurrentPlayer.PosX, CurrentPlayer.PosZ));
    }
    public void StartTackling(Pos2d pos)
    {
        // Only flags the action; the tackle itself is resolved by Tackle on the next frame that
        // Update sees SavedState as TACKLE.
        CurrentPlayer.IsActing = true;
        GameState.Instance.SetBusy(true);
    }
    public void StartMoving(List<Pos2d> path)
    {
        // The list is kept by reference, so Move's RemoveAt consumes the caller's list.
        MovePath = path;
        CurrentPlayer.IsMoving = true;
        GameState.Instance.SetBusy(true);
    }
    public void StartShooting(Pos2d pos)
    {
        CurrentPlayer.IsActing = true;
        GameState.Instance.SetBusy(true);
        bool result = GameState.Instance.ResolveShot();
        // On a failed shot ActionFailed stays true, so Shoot gives the ball to BlockingPlayer
        // instead of scoring.
        if(result)
        {
            BallTarget = pos;
            ActionFailed = false;
        }
        else
        {
            ActionFailed = true;
            BallTarget = new Pos2d(GameState.Instance.BlockingPlayer.PosX, GameState.Instance.BlockingPlayer.PosZ);
        }
        GameController.Instance.ShowBall(new Pos2d(CurrentPlayer.PosX, CurrentPlayer.PosZ));
    }
    /// <summary>
    /// Finishes in a single frame: the action flags are cleared and the busy state released before
    /// GameState.ResolveTackle runs.
    /// </summary>
    public void Tackle(float dt)
    {
        CurrentPlayer.IsActing = false;
        CurrentPlayer.HasActed = true;
        GameState.Instance.SetBusy(false);
        GameState.Instance.ResolveTackle();
    }
    public void Shoot(float dt)
    {
        var ball = GameController.Instance.TheBall;
        // Each frame moves the ball one step until its x and z match BallTarget; only then does
        // the else branch settle the shot.
        if (ball.transform.position.x != BallTarget.X || ball.transform.position.z != BallTarget.Z)
        {
            Vector3 PreviousPos = transform.position;
            Vector3 ballpos = ball.transform.position;

            Vector3 TargetPos = new Vector3(BallTarget.X, 1, BallTarget.Z);
            // Both points get the same half-tile offset and y of 1, so the look direction is their
            // flat difference. A buffle at (4,2) with target (10,3) gives (6,0,1), turning it
            // mostly along +x.
            Vector3 realpos = new Vector3(PreviousPos.x + 0.5f, 1, PreviousPos.z + 0.5f);
            Vector3 realBallTargetPos = new Vector3(TargetPos.x + 0.5f, 1, TargetPos.z + 0.5f);
            Quaternion newRot = Quaternion.LookRotation(realBallTargetPos - realpos);
            BuffleObject.transform.rotation = Quaternion.Slerp(BuffleObject.transform.rotation, newRot, turnSpeed * dt);
            ball.transform.position = Vector3.MoveTowards(ballpos, TargetPos, dt * passSpeed);
        }
        else
        {
            CurrentPlayer.IsActing = false;
            CurrentPlayer.HasActed = true;
            GameState.Instance.SetBusy(false);
            GameController.Instance.HideBall();
            if (ActionFailed)
            {
                GameState.Instance.PlayerInPosession = GameState.Instance.BlockingPlayer;
                GameController.Instance.UI.ShowFailed();
            }
            else
            {
                // A home goal calls ReDeploy(false) so the away side restarts with the ball, and
                // an away goal does the reverse. ReDeploy destroys every buffle, this one
                // included, and respawns them at their starting tiles.
                if (CurrentPlayer.CurrentTeam == GameState.Instance.HomeTeam)
                {
                    GameState.Instance.HomeGoals += 1;
                    GameController.Instance.ReDeploy(false);
                }
                else
                {
                    GameState.Instance.AwayGoals += 1;
                    GameController.Instance.ReDeploy(true);
                }
                GameController.Instance.UI.ShowGoal();
            }
        }
    }
    public void Pass(float dt)
    {
        var ball = GameController.Instance.TheBall;
        // Same flight as Shoot. On arrival, possession goes to whichever player
        // GetPlayerAtPosition finds on BallTarget.
        if(ball.transform.position.x != BallTarget.X || ball.transform.position.z != BallTarget.Z)
        {
            Vector3 PreviousPos = transform.position;
            Vector3 ballpos = ball.transform.position;

            Vector3 TargetPos = new Vector3(BallTarget.X, 1, BallTarget.Z);
            Vector3 realpos = new Vector3(PreviousPos.x + 0.5f, 1, PreviousPos.z + 0.5f);
            Vector3 realBallTargetPos = new Vector3(TargetPos.x + 0.5f, 1, TargetPos.z + 0.5f);
            Quaternion newRot = Quaternion.LookRotation(realBallTargetPos - realpos);
            BuffleObject.transform.rotation = Quaternion.Slerp(BuffleObject.transform.rotation, newRot, turnSpeed * dt);
            ball.transform.position = Vector3.MoveTowards(ballpos, TargetPos, dt * passSpeed);
        }
        else
        {
            CurrentPlayer.IsActing = false;
            CurrentPlayer.HasActed = true;
            GameState.Instance.SetBusy(false);
            Player TargetPlayer = PathfindingHelpers.GetPlayerAtPosition(GameState.Instance,BallTarget);
            GameState.Instance.PlayerInPosession = TargetPlayer;
            GameController.Instance.HideBall();
        }

    }
    public void Move(float dt)
    {
        // A non-empty path walks to its head tile. The frame that finds the tile reached only
        // records the player's grid position and pops it, so each waypoint costs one extra frame.
        if(MovePath.Count > 0)
        {
            var target = MovePath[0];
            if (!Reached(target))
            {
                Vector3 PreviousPos = transform.position;
                Vector3 TargetPos = new Vector3(target.X, 1, target.Z);
                Vector3 realpos = new Vector3(PreviousPos.x + 0.5f, 1, PreviousPos.z + 0.5f);
                Vector3 realtargpos = new Vector3(TargetPos.x + 0.5f, 1, TargetPos.z + 0.5f);
                transform.position = Vector3.MoveTowards(PreviousPos, TargetPos, dt * moveSpeed);
                Quaternion newRot = Quaternion.LookRotation(realtargpos - realpos);
                BuffleObject.transform.rotation = Quaternion.Slerp(BuffleObject.transform.rotation, newRot, turnSpeed * dt);
            }
            else
            {
                CurrentPlayer.PosX = MovePath[0].X;
                CurrentPlayer.PosZ = MovePath[0].Z;
                MovePath.RemoveAt(0);
            }
        }
        else
        {
            // An empty path, including one passed in empty, ends the move at once and releases the
            // busy state.
            CurrentPlayer.IsMoving = false;
            CurrentPlayer.HasMoved = true;
            GameState.Instance.SetBusy(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (CurrentPlayer != null)
        {
            var GLOBALS = GameState.Instance;
            // The first frame with a player only hides the selection marker and turns the model to
            // the player's stored facing; no movement or action runs until the next frame.
            if (!IsSetUp)
            {
                SelectedObject.SetActive(false);
                BuffleObject.transform.eulerAngles = new Vector3(0, PathfindingHelpers.FacingToDegrees(CurrentPlayer.CurrentFacing), 0);
                IsSetUp = true;
            }
            else
            {
                if(GLOBALS.CurrentPlayState == PlayStates.HOMETURN || GLOBALS.CurrentPlayState == PlayStates.AWAYTURN || GLOBALS.CurrentPlayState == PlayStates.HALFTIME)
                {
                    // The carried ball shows only while this player holds it and is not
                    // mid-action; during a pass or shot the separate TheBall object flies instead.
                    BallObject.SetActive(GLOBALS.BallInPosession && GLOBALS.PlayerInPosession == CurrentPlayer && !CurrentPlayer.IsActing);

                    if (CurrentPlayer.IsMoving)
                    {
                        Move(Time.deltaTime);
                    }
                    // Moving and acting are checked independently, and which action runs comes
                    // from GameState.SavedState rather than from this buffle.
                    if (CurrentPlayer.IsActing && GameState.Instance.SavedState == PlayerStates.PASS)
                    {
                        Pass(Time.deltaTime);
                    }
                    if (CurrentPlayer.IsActing && GameState.Instance.SavedState == PlayerStates.SHOOT)
                    {
                        Shoot(Time.deltaTime);
                    }
                    if (CurrentPlayer.IsActing && GameState.Instance.SavedState == PlayerStates.TACKLE)
                    {
                        Tackle(Time.deltaTime);
                    }

                    if (GLOBALS.GetCurrentPlayer() == CurrentPlayer)
                    {
                        SelectedObject.SetActive(true);
                        SelectedObject.transform.Rotate(Vector3.up, Time.deltaTime * 45);
                    }
                    else
                    {
                        SelectedObject.SetActive(false);
                    }
                }
            }
        }
    }
}
