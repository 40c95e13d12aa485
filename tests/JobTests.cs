/*
 * Drives a scene through typed commands and checks what it shows and the game's state afterwards.
 * Each test sends its commands to Scene.Execute through Run, which gathers their output. It then
 * reads one "key: value" line of Scene.Show through Screen, and finds players through Named. Every
 * test starts on a new scene over a new shared GameState, so no test sees another's moves. Where
 * an action rolls for success, UnityEngine.Random.InitState is set just before the press, so the
 * outcome is the same on every run.
 */
using System.IO;
using System.Linq;
using BuffaloPlayer;
using UnityEngine;
using Xunit;

/// <summary>
/// The jobs of ../shared/JOBS.md, played through the scene as the example builds it: typed commands
/// as a user gives them, then what the screen shows and the game's state.
/// </summary>
public class JobTests
{
    /// <summary>
    /// xUnit builds a new instance of the class for each test, so this initializer gives each test
    /// its own scene, and Fresh.Scene resets the shared GameState first.
    /// </summary>
    readonly Scene scene = Fresh.Scene();
    /// <summary>
    /// Read at each use, so it always gives the current shared instance, the one the scene plays
    /// on.
    /// </summary>
    GameState Game => GameState.Instance;

    /// <summary>
    /// Commands run in the order given and all write to one writer, so the result is their output
    /// joined.
    /// </summary>
    string Run(params string[] commands)
    {
        var output = new StringWriter();
        foreach (string command in commands)
        {
            // A rejected command stops the test here, before later commands act on a state the
            // test did not expect.
            Assert.True(scene.Execute(command, output));
        }
        return output.ToString();
    }

    /// <summary>The screen's line that starts with the key, without the key; null when nothing shows.</summary>
    string Screen(string key)
    {
        // Show is built anew at each call, so every read reflects the latest frame. For key
        // "player", a line "player: \"Franco\" ..." loses its first 8 characters, the key and ":
        // ". SingleOrDefault gives null when no line matches and throws when two do.
        return scene.Show().Split('\n').Select(l => l.TrimEnd('\r'))
            .Where(l => l.StartsWith(key + ": ")).Select(l => l.Substring(key.Length + 2)).SingleOrDefault();
    }

    Player Named(string name)
    {
        // Single throws unless exactly one player of the two sides has the name.
        return Game.HomeTeam.Players.Concat(Game.AwayTeam.Players).Single(p => p.Name == name);
    }

    [Fact]
    public void MainMenu_ShowsItsButtons_HidesTheHud_SpinsThePitch_AndHoldsTheCameraAtTheMenuView()
    {
        // At 0.02 s a frame one second is 50 frames; with the scene's first frame that makes 51,
        // and 51 * 0.02 * 45 = 45.9 degrees, shown as 46.
        Run("wait 1");

        Assert.Equal(PlayStates.MENU, Game.CurrentPlayState);
        Assert.Equal("Singleplayer, Twoplayer, Start, Exit, Music", Screen("buttons"));
        // In the menu the HUD has no player line at all.
        Assert.Null(Screen("player"));
        Assert.Equal("at (6, 8, -3) turned (30, 0, 0)", Screen("camera"));
        // 51 frames of 0.02 s at 45 degrees a second about (6, 0, 4).
        Assert.Equal("at (-1.05, 0, 5.53) turned (0, 46, 0)", Screen("pitch"));
    }

    /// <summary>
    /// All three buttons lead to the same opening state.
    /// </summary>
    [Theory]
    [InlineData("Singleplayer")]
    [InlineData("Twoplayer")]
    [InlineData("Start")]
    public void StartingAMatch_GivesTheHomeSideTheTurn_WithItsFirstPlayerOnTheHud(string button)
    {
        Run("click " + button, "wait 0.1");

        Assert.Equal(PlayStates.HOMETURN, Game.CurrentPlayState);
        Assert.Same(Game.HomeTeam, Game.CurrentTeam);
        // The side whose turn it is gets outline 4 and the other side 2, as the swaps in the
        // end-turn test show.
        Assert.Equal("\"Imaginary Moodrid 0\" outline 4, \"0 Sparta Mooscow\" outline 2", Screen("score"));
        Assert.Equal("\"Franco\" Speed 1 bad, Pass 2 bad, Hold 4 ok, Drib 1 bad, Shoot 1 bad, Block 4 ok, Tack 5 good", Screen("player"));
        // Franco does not hold the ball, so Pass and Shoot are off.
        Assert.Equal("Move, Pass (off), Shoot (off), Tackle (off), Next, Prev, End, Music", Screen("buttons"));
        Assert.Null(GameObject.Find("SetupGroup"));
        Assert.Equal("at (6, 8, -1) turned (60, 0, 0)", Screen("camera"));
        Assert.Equal("at (0, 0, 0) turned (0, 0, 0)", Screen("pitch"));
        // Ring marks the chosen unit and ball the holder; facing varies, so it is matched by \d+.
        Assert.Matches(@"^Franco \(1, 4\) facing \d+ ring; Roberto \(4, 5\) facing \d+; Diego \(4, 2\) facing \d+ ball; "
                       + @"Paolo \(10, 3\) facing \d+; Lothar \(7, 5\) facing \d+; Johan \(7, 2\) facing \d+$", Screen("units"));
    }

    [Fact]
    public void NextAndPrev_CycleThroughTheSidesPlayers_AndTheHudFollows()
    {
        // Prev from the first home player wraps to the last, Diego.
        Run("click Start", "click Prev");
        Assert.StartsWith("\"Diego\" Speed 3 ok", Screen("player"));
        // Diego holds the ball, so Pass and Shoot come on.
        Assert.Equal("Move, Pass, Shoot, Tackle (off), Next, Prev, End, Music", Screen("buttons"));
        Assert.Matches(@"Diego \(4, 2\) facing \d+ ring ball", Screen("units"));

        // Next from the last player wraps back to the first.
        Run("click Next");
        Assert.StartsWith("\"Franco\"", Screen("player"));
        Run("click Next");
        Assert.StartsWith("\"Roberto\"", Screen("player"));
        Assert.Equal("Move, Pass (off), Shoot (off), Tackle (off), Next, Prev, End, Music", Screen("buttons"));
    }

    [Fact]
    public void Move_ShowsTheReachableTiles_ThenWalksTheUnitWithTheBallAlongThePath()
    {
        Run("click Start", "click Prev", "click Move");
        string tiles = Screen("tiles");
        // (7, 2) is Johan's tile, so it is not offered.
        Assert.Contains("(6, 3)", tiles);
        Assert.DoesNotContain("(7, 2)", tiles);

        // Point picks the tile, press confirms it; 0.3 s stops the walk partway.
        Run("point 6 3", "press", "wait 0.3");
        // On the way: the first step, to (5, 2), is done.
        Assert.Equal((5, 2), (Named("Diego").PosX, Named("Diego").PosZ));
        // Once the move starts, the tiles line stays but lists nothing.
        Assert.Equal("", Screen("tiles"));

        Run("wait 1");
        Assert.Equal((6, 3), (Named("Diego").PosX, Named("Diego").PosZ));
        Assert.Matches(@"Diego \(6, 3\) facing \d+ ring ball", Screen("units"));
        // Move is off after moving; Pass and Shoot stay on while Diego holds the ball.
        Assert.Equal("Move (off), Pass, Shoot, Tackle (off), Next, Prev, End, Music", Screen("buttons"));
    }

    [Fact]
    public void Pass_ShowsTheTeamMates_AndItsChanceWhilePointed_ThenGivesTheReceiverTheBall()
    {
        Run("click Start", "click Prev", "click Pass");
        // The pass targets are the team-mates' tiles, Franco's and Roberto's.
        Assert.Equal("(1, 4) (4, 5)", Screen("tiles"));

        Run("point 4 5");
        // The markers are the tiles between the two ends, without either end.
        Assert.Equal("(4, 3) (4, 4)", Screen("markers"));
        Assert.Equal("\"success 100%\"", Screen("message"));

        // Pointing at nothing clears both the markers and the chance.
        Run("point off");
        Assert.Equal("", Screen("markers"));
        Assert.Null(Screen("message"));

        Run("point 4 5", "press");
        Assert.Equal("\"Success!\"", Screen("message"));

        Run("wait 1");
        Assert.Same(Named("Roberto"), Game.PlayerInPosession);
        Assert.Matches(@"Roberto \(4, 5\) facing \d+ ball", Screen("units"));
        // Roberto carries no ring, so the HUD is still on Diego, who has acted and lost the ball,
        // leaving every action off.
        Assert.Equal("Move (off), Pass (off), Shoot (off), Tackle (off), Next, Prev, End, Music", Screen("buttons"));
        Assert.Equal("\"Success!\"", Screen("message"));

        // The message still shows 1 s after the press and is gone 2.5 s later.
        Run("wait 2.5");
        Assert.Null(Screen("message"));
    }

    [Fact]
    public void Pass_ThatIsBlockedAndFails_GivesTheBallToTheBlocker()
    {
        // Lothar steps into the lane, then Roberto runs clear of it, so Lothar alone covers it.
        Run("click Start", "click End", "click Next", "click Move", "point 5 4", "press", "wait 2");
        // End gives the turn back to the home side, and Next goes from Franco to Roberto.
        Run("click End", "click Next", "click Move", "point 4 7", "press", "wait 2");
        // Next reaches Diego, who has held the ball since kickoff.
        Run("click Next", "click Pass", "point 4 7");
        // Diego's passing 4 against Lothar's interception 4, from 50%.
        Assert.Equal("\"success 50%\"", Screen("message"));

        // The seed fixes the roll, so this 50% pass fails on every run.
        UnityEngine.Random.InitState(0);
        Run("press");
        Assert.Equal("\"Failure!\"", Screen("message"));

        Run("wait 2");
        // After the failed pass the blocker holds the ball on his own tile.
        Assert.Same(Named("Lothar"), Game.PlayerInPosession);
        Assert.Matches(@"Lothar \(5, 4\) facing \d+ ball", Screen("units"));
    }

    [Fact]
    public void Shot_ThatScores_AddsAGoal_AndRestartsWithTheConcedingSideOnTheBall()
    {
        Run("click Start", "click Prev", "click Shoot");
        Assert.Equal("(12, 3) (12, 4)", Screen("tiles"));

        // 0.45 * 0.35 = 0.1575 shows as 15, so the fraction is cut off, not rounded.
        Run("point 12 3");
        // Johan and Paolo block: 0.45 * 0.35, and the goal is too far for a bonus.
        Assert.Equal("\"success 15%\"", Screen("message"));

        // This seed makes the 15% shot score.
        UnityEngine.Random.InitState(35);
        Run("press");
        // Right after the press the ball is in flight; once it lands its line is gone.
        Assert.StartsWith("flying at", Screen("ball"));
        Run("wait 2");

        Assert.Equal(1, Game.HomeGoals);
        Assert.Null(Screen("ball"));
        Assert.Equal("\"GOOOOOAL!!\"", Screen("message"));
        Assert.Same(Game.AwayTeam, Game.CurrentTeam);
        Assert.Equal(PlayStates.AWAYTURN, Game.CurrentPlayState);
        Assert.Equal("\"Imaginary Moodrid 1\" outline 2, \"0 Sparta Mooscow\" outline 4", Screen("score"));
        Assert.Same(Named("Lothar"), Game.PlayerInPosession);
        // Every unit is back on its kickoff tile, with the ball on Lothar of the side that
        // conceded.
        Assert.Matches(@"^Franco \(1, 4\) facing \d+; Roberto \(4, 5\) facing \d+; Diego \(4, 2\) facing \d+; "
                       + @"Paolo \(10, 3\) facing \d+; Lothar \(7, 5\) facing \d+ ball; Johan \(7, 2\) facing \d+ ring$", Screen("units"));
    }

    [Fact]
    public void Shot_ThatMisses_GivesTheBallToTheBlocker()
    {
        Run("click Start", "click Prev", "click Shoot", "point 12 3");
        // With this seed the shot misses.
        UnityEngine.Random.InitState(0);
        Run("press", "wait 2");

        Assert.Equal(0, Game.HomeGoals);
        // Johan is the first player in the lane, so he gets the ball.
        Assert.Same(Named("Johan"), Game.PlayerInPosession);
        Assert.Equal("\"Failure!\"", Screen("message"));
        Assert.Matches(@"Johan \(7, 2\) facing \d+ ball", Screen("units"));
    }

    [Fact]
    public void Tackle_NextToTheOpposingBallCarrier_TakesTheBallOnSuccess()
    {
        // End gives the away side the turn, two Nexts go from Paolo to Johan, and Johan steps next
        // to Diego at (4, 2).
        Run("click Start", "click End", "click Next", "click Next", "click Move", "point 5 2", "press", "wait 1");
        // Tackle comes on only because Johan stands next to the opposing ball carrier.
        Assert.Equal("Move (off), Pass (off), Shoot (off), Tackle, Next, Prev, End, Music", Screen("buttons"));

        Run("click Tackle");
        Assert.Equal("(4, 2)", Screen("tiles"));
        Run("point 4 2");
        // Johan's tackling 2 against Diego's control 4, from 60%.
        Assert.Equal("\"success 50%\"", Screen("message"));

        // This seed wins the 50% tackle, and 0.1 s is enough for the ball to change hands.
        UnityEngine.Random.InitState(1);
        Run("press", "wait 0.1");
        Assert.Same(Named("Johan"), Game.PlayerInPosession);
        Assert.Equal("\"Success!\"", Screen("message"));
        Assert.Matches(@"Johan \(5, 2\) facing \d+ ring ball", Screen("units"));
    }

    [Fact]
    public void EndTurn_HandsThePlayToTheOtherSide_WithItsFirstPlayerChosenAndItsNameOutlined()
    {
        // Franco moves one tile, which alone does not end the turn.
        Run("click Start", "click Move", "point 2 4", "press", "wait 1");
        Assert.StartsWith("Move (off)", Screen("buttons"));

        // End hands over the turn even though Roberto and Diego have not moved.
        Run("click End");
        Assert.Equal(PlayStates.AWAYTURN, Game.CurrentPlayState);
        Assert.Equal("\"Imaginary Moodrid 0\" outline 2, \"0 Sparta Mooscow\" outline 4", Screen("score"));
        // On the away side's turn its first player, Paolo, is chosen.
        Assert.StartsWith("\"Paolo\"", Screen("player"));
        Assert.Equal("Move, Pass (off), Shoot (off), Tackle (off), Next, Prev, End, Music", Screen("buttons"));

        Run("click End");
        Assert.Equal(PlayStates.HOMETURN, Game.CurrentPlayState);
        Assert.Equal("\"Imaginary Moodrid 0\" outline 4, \"0 Sparta Mooscow\" outline 2", Screen("score"));
        Assert.StartsWith("\"Franco\"", Screen("player"));
        Assert.Equal("Move, Pass (off), Shoot (off), Tackle (off), Next, Prev, End, Music", Screen("buttons"));
    }

    [Fact]
    public void Camera_PansWithTheArrowKeys_WithinItsBounds_AndReturnsAtAChangeOfPlay()
    {
        // 101 frames with the key held, at half a tile a second.
        Run("click Start", "keys 1 0", "wait 2");
        // 6 + 101 * 0.02 * 0.5 = 7.01 along x.
        Assert.Equal("at (7.01, 8, -1) turned (60, 0, 0)", Screen("camera"));

        // Twenty seconds carries the camera far past the pitch, so (1, 8, 3) is where its bounds
        // hold it; "keys 0 0" releases the keys.
        Run("keys -1 1", "wait 20", "keys 0 0");
        Assert.Equal("at (1, 8, 3) turned (60, 0, 0)", Screen("camera"));

        // A change of play state brings it back to the game view.
        Run("click End");
        // End changes the play state, and that resets the camera.
        Assert.Equal("at (6, 8, -1) turned (60, 0, 0)", Screen("camera"));
    }

    [Fact]
    public void MusicButton_PausesAndResumesTheMusic_NamingWhatItWillDo()
    {
        Assert.True(scene.Controller.MusicSource.isPlaying);
        // The label names what a click will do, so it reads Off while music plays.
        Assert.Equal("\"Moosic Off\"", Screen("music"));

        Run("click Music");
        Assert.False(scene.Controller.MusicSource.isPlaying);
        Assert.Equal("\"Moosic On\"", Screen("music"));

        Run("click Music");
        Assert.True(scene.Controller.MusicSource.isPlaying);
        Assert.Equal("\"Moosic Off\"", Screen("music"));
    }

    [Fact]
    public void ExitButton_EndsTheProgram()
    {
        // Exit makes Execute return false, so Run, which asserts true, cannot send it.
        Assert.False(scene.Execute("click Exit", new StringWriter()));
    }
}
