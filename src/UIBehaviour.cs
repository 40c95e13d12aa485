/*
 * Drives the on-screen HUD from GameState. It times the banner text, writes the team scores, and
 * switches the menu, setup and in-game groups when the play state changes. It also refreshes the
 * current player's ratings and action buttons when the selected player or player state changes,
 * and forwards every button click to GameState. The Last* fields hold what the previous frame saw,
 * so the group switch and the player panel run only on a change.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBehaviour : MonoBehaviour
{
    public Color GoodStatColor;
    public Color BadStatColor;
    public Color OkStatColor;
    public Text HomeText;
    public Text AwayText;
    public Outline HomeTextOutline;
    public Outline AwayTextOutline;
    public AudioSource Music;
    public Text MusicText;
    public RectTransform MenuGroup;
    public RectTransform SetupGroup;
    public RectTransform IngameGroup;
    public Text NameText;
    public Text SpeedText;
    public Text PassText;
    public Text HoldText;
    public Text DribText;
    public Text ShootText;
    public Text BlockText;
    public Text TackText;
    public Button PassButton;
    public Button MoveButton;
    public Button ShootButton;
    public Button TackleButton;
    public Button NextButton;
    public Button PrevButton;
    public Button EndButton;
    public Text SuccessText;
    public PlayStates LastPlayState = PlayStates.SPLASH;
    public PlayerStates LastPlayerState = PlayerStates.NONE;
    public int LastHomeGoals = -1;
    public int LastAwayGoals = -1;
    public Player LastPlayer = null;
    /// <summary>
    /// Seconds a timed banner stays up; ShowGoal, ShowSucceded and ShowFailed reset textTimer to
    /// it.
    /// </summary>
    public float showtimerMax = 3;
    public float textTimer = 3;
    public bool showingtimedText = false;
    // Start is called before the first frame update
    void Start()
    {
        // The outlines are read from the score texts at start, replacing whatever the inspector
        // held.
        HomeTextOutline = HomeText.GetComponent<Outline>();
        AwayTextOutline = AwayText.GetComponent<Outline>();
    }
    void UpdateScores()
    {
    }
    public void ShowGoal()
    {
        SuccessText.gameObject.SetActive(true);
        SuccessText.text = "GOOOOOAL!!";
        // Starts the countdown that Update uses to hide the banner again.
        textTimer = showtimerMax;
        showingtimedText = true;
    }
    public void ShowSucceded()
    {
        SuccessText.gameObject.SetActive(true);
        SuccessText.text = "Success!";
        textTimer = showtimerMax;
        showingtimedText = true;
    }
    public void ShowFailed()
    {
        SuccessText.gameObject.SetActive(true);
        SuccessText.text = "Failure!";
        textTimer = showtimerMax;
        showingtimedText = true;
    }
    public void ShowSuccess(int chance)
    {
        SuccessText.gameObject.SetActive(true);
        // Shows a chance such as "success 75%" without resetting the timer. It stays until
        // HideSuccess runs, which an earlier timed banner still counting down also triggers when
        // it expires.
        SuccessText.text = "success " + chance + "%";
    }
    public void HideSuccess()
    {
        SuccessText.gameObject.SetActive(false);
    }
    // Update is called once per frame
    void Update()
    {
        if(showingtimedText)
        {
            // The check comes before the decrement, so the banner hides on the first frame after
            // the timer has gone negative, a little over showtimerMax seconds after it was shown.
            if(textTimer < 0)
            {
                HideSuccess();
                showingtimedText = false;
            }
            textTimer -= Time.deltaTime;
        }
        GameState GLOBALS = GameState.Instance;
        // The in-game HUD counts as active during either side's turn and at HALFTIME.
        var HUDState = ((GLOBALS.CurrentPlayState == PlayStates.AWAYTURN ||
                        GLOBALS.CurrentPlayState == PlayStates.HOMETURN) ||
                        GLOBALS.CurrentPlayState == PlayStates.HALFTIME);
        if (GLOBALS.HomeGoals != LastHomeGoals || GLOBALS.AwayGoals != LastHomeGoals)
        {
            HomeText.text = GLOBALS.HomeTeam.Name + " " + GLOBALS.HomeGoals;
            AwayText.text = GLOBALS.AwayGoals + " " + GLOBALS.AwayTeam.Name;
        }
        if (GLOBALS.CurrentPlayState != LastPlayState)
        {
            MenuGroup.gameObject.SetActive(GLOBALS.CurrentPlayState == PlayStates.MENU);
            IngameGroup.gameObject.SetActive(HUDState);
            SetupGroup.gameObject.SetActive(GLOBALS.CurrentPlayState == PlayStates.SETUP);
            // The side whose turn it is gets the thicker 4-pixel outline; any state other than
            // HOMETURN, including AWAYTURN and HALFTIME, highlights the away score.
            if (GLOBALS.CurrentPlayState == PlayStates.HOMETURN)
            {
                HomeTextOutline.effectDistance = new Vector2(4, 4);
                AwayTextOutline.effectDistance = new Vector2(2, 2);
            }
            else
            {
                HomeTextOutline.effectDistance = new Vector2(2, 2);
                AwayTextOutline.effectDistance = new Vector2(4, 4);
            }
        }
        // The panel is rebuilt only when a current player exists in a HUD state and either it
        // differs from LastPlayer or the player state changed since the last frame.
        if (GLOBALS.CurrentPlayerIndex >= 0)
            if (HUDState && GLOBALS.GetCurrentPlayer() != null)
                if (LastPlayer == null || LastPlayer != GLOBALS.GetCurrentPlayer() ||
                    GLOBALS.CurrentPlayerState != LastPlayerState)
                {
                    Player player = GLOBALS.GetCurrentPlayer();
                    // While the player state is BUSY, every button below is disabled, so no new
                    // order can start during an animation.
                    bool busy = GLOBALS.CurrentPlayerState == PlayerStates.BUSY;
                    NameText.text = "\"" + player.Name + "\"";
                    SetStat(SpeedText, player.Speed);
                    SetStat(HoldText, player.Control);
                    SetStat(PassText, player.Passing);
                    SetStat(DribText, player.Dribbling);
                    SetStat(ShootText, player.Shooting);
                    SetStat(BlockText, player.Interception);
                    SetStat(TackText, player.Tackling);
                    // Moving is allowed only before the player has either moved or acted; passing
                    // and shooting also need this player to hold the ball.
                    MoveButton.interactable = !busy && (!player.HasMoved) && (!player.HasActed);
                    PassButton.interactable = !busy && (!player.HasActed) && GLOBALS.BallInPosession && (GLOBALS.PlayerInPosession == player);
                    ShootButton.interactable = !busy && (!player.HasActed) && GLOBALS.BallInPosession && (GLOBALS.PlayerInPosession == player);
                    TackleButton.interactable = !busy && !player.HasActed && PathfindingHelpers.CanTackleFromHere(GLOBALS, player);
                    NextButton.interactable = !busy;
                    PrevButton.interactable = !busy;
                    EndButton.interactable = !busy;
                    LastPlayer = player;
                }
        LastPlayState = GLOBALS.CurrentPlayState;
        LastPlayerState = GLOBALS.CurrentPlayerState;
    }
    public void SetStat(Text label, int value)
    {
        // For example, 2 is shown in BadStatColor, 3 or 4 in OkStatColor, and 5 or more in
        // GoodStatColor.
        label.text = value + "";
        if (value <= 2)
        {
            label.color = BadStatColor;
        }
        else if (value <= 4)
        {
            label.color = OkStatColor;
        }
        else
        {
            label.color = GoodStatColor;
        }
    }
    public void OnExitClick()
    {
        Application.Quit();
    }
    public void OnStartClick()
    {
        GameState.Instance.ConfirmSetup();
    }
    public void OnTwoplayerClick()
    {
        GameState.Instance.StartTwoplayer();
    }
    public void OnSingleplayerClick()
    {
        GameState.Instance.StartSingleplayer();
    }
    public void OnMusicClick()
    {
        // The label names what the next click will do: after pausing, it reads "Moosic On".
        if (Music.isPlaying)
        {
            Music.Pause();
            MusicText.text = "Moosic On";
        }
        else
        {
            Music.UnPause();
            MusicText.text = "Moosic Off";
        }
    }
    public void NextBullClicked()
    {
        GameState.Instance.NextPlayer();
    }
    public void PreviousBullClicked()
    {
        GameState.Instance.PreviousPlayer();
    }
    public void EndTurnClick()
    {
        GameState.Instance.EndTurn();
    }
    public void TackleClicked()
    {
        GameState.Instance.StartTackle();
    }
    public void ShootClicked()
    {
        GameState.Instance.StartShoot();
    }
    public void PassClicked()
    {
        GameState.Instance.StartPass();
    }
    public void MoveClicked()
    {
        GameState.Instance.StartMove();
    }
}
