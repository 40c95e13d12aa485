// Stand-in for the Unity player and the game's scene. Engine scenes are not written: this builds in
// code the objects that the scene holds, with blank placeholders for all art, runs the frames through
// the stand-in engine, turns typed commands into the user's clicks, pointer and keys, and prints what
// the screen would show. The game's own classes do the rest.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace BuffaloPlayer
{
    /// <summary>
    /// Builds the whole scene in its constructor, then drives it one typed command at a time:
    /// Execute turns a command into input or a button click and runs frames, and Show reads the
    /// objects back into lines of text.
    /// </summary>
    public class Scene
    {
        /// <summary>Seconds of game time in a frame.</summary>
        const float FrameStep = 0.02f;

        /// <summary>
        /// Show reads the units, tiles and markers through this controller's BufflesInPlay,
        /// TilesInPlay and MarkersInPlay.
        /// </summary>
        public readonly GameController Controller;
        readonly UIBehaviour ui;
        readonly Transform camera;
        readonly Transform pitch;
        /// <summary>
        /// Keyed by each button's object name, which is also the word that "click" takes, as in
        /// "click Start"; a second button with the same name would replace the first here.
        /// </summary>
        readonly Dictionary<string, Button> buttons = new Dictionary<string, Button>();
        /// <summary>
        /// Set by the Application.quitting handler; it stops the frame loop in Execute and makes
        /// Execute return false, which ends the loop in Main.
        /// </summary>
        bool quitting;

        public Scene()
        {
            // The engine's object list is static, so this unloads whatever an earlier Scene left
            // and clears held axes, the pointer and the pressed button before anything is built.
            PlayerLoop.NewScene();
            Application.quitting += () => quitting = true;
            var prefabs = new GameObject("Prefabs");
            // With the template parent inactive, the templates below it are inactive in the
            // hierarchy, so the engine sends them no Awake, Start or Update and Find skips them;
            // only their copies come alive.
            prefabs.SetActive(false);
            var tile = Child(prefabs, "Tile");
            // Instantiate repoints references that lead into the copied tree, so each copied
            // tile's SelectedObject is its own Highlight.
            tile.AddComponent<TileBehaviour>().SelectedObject = Child(tile, "Highlight");
            var pitchObject = new GameObject("Pitch");
            pitchObject.AddComponent<PitchBehaviour>();
            pitch = pitchObject.transform;
            // Only the transform is kept, for the camera line of Show.
            camera = new GameObject("Main Camera").AddComponent<CameraController>().transform;
            var music = new GameObject("Music").AddComponent<AudioSource>();
            music.Play();
            var ball = new GameObject("Ball");
            // Starts hidden; Show prints the ball line only while it is active.
            ball.SetActive(false);
            ui = BuildCanvas(music);
            // The object is active, so Awake runs here, before the fields below are set; Start,
            // sent in the first frame below, runs only after all of them are set.
            Controller = new GameObject("GameController").AddComponent<GameController>();
            Controller.PitchParent = pitchObject;
            Controller.TilePrefab = tile;
            Controller.PathMarkerPrefab = Child(prefabs, "PathMarker");
            Controller.HomeBufflePrefab = Buffle(prefabs, "HomeBuffle");
            Controller.AwayBufflePrefab = Buffle(prefabs, "AwayBuffle");
            Controller.TheBall = ball;
            Controller.MusicSource = music;
            Controller.UI = ui;
            // This first frame sends Start to every behaviour, so the first screen Main prints
            // shows the state after Start.
            PlayerLoop.RunFrame(FrameStep);
        }

        /// <summary>
        /// Rating compares stat colours with these three values, so the game must use exactly these
        /// colours for a stat to read as good or ok.
        /// </summary>
        UIBehaviour BuildCanvas(AudioSource music)
        {
            var canvas = new GameObject("Canvas", typeof(RectTransform));
            var ui = canvas.AddComponent<UIBehaviour>();
            ui.GoodStatColor = new Color(0, 1, 0);
            ui.OkStatColor = new Color(1, 1, 0);
            ui.BadStatColor = new Color(1, 0, 0);
            ui.HomeText = Label(canvas, "HomeText");
            // Show reads effectDistance.x from this Outline for each shown score text, so both
            // score texts need one.
            ui.HomeText.gameObject.AddComponent<Outline>();
            ui.AwayText = Label(canvas, "AwayText");
            ui.AwayText.gameObject.AddComponent<Outline>();
            ui.SuccessText = Label(canvas, "SuccessText");
            // Hidden until the game shows it; Show prints the message line only while it is
            // active.
            ui.SuccessText.gameObject.SetActive(false);
            ui.MenuGroup = Child(canvas, "MenuGroup", typeof(RectTransform)).GetComponent<RectTransform>();
            GameObject menu = ui.MenuGroup.gameObject;
            AddButton(menu, "Singleplayer", ui.OnSingleplayerClick);
            AddButton(menu, "Twoplayer", ui.OnTwoplayerClick);
            AddButton(menu, "Start", ui.OnStartClick);
            AddButton(menu, "Exit", ui.OnExitClick);
            // An empty group; it is only shown or hidden.
            ui.SetupGroup = Child(canvas, "SetupGroup", typeof(RectTransform)).GetComponent<RectTransform>();
            ui.IngameGroup = Child(canvas, "IngameGroup", typeof(RectTransform)).GetComponent<RectTransform>();
            GameObject ingame = ui.IngameGroup.gameObject;
            ui.NameText = Label(ingame, "NameText");
            // The object names of these labels are the stat names Show prints, as in "Speed 5
            // good".
            ui.SpeedText = Label(ingame, "Speed");
            ui.PassText = Label(ingame, "Pass");
            ui.HoldText = Label(ingame, "Hold");
            ui.DribText = Label(ingame, "Drib");
            ui.ShootText = Label(ingame, "Shoot");
            ui.BlockText = Label(ingame, "Block");
            ui.TackText = Label(ingame, "Tack");
            // These buttons sit under IngameGroup, so hiding that group hides them from both
            // clicks and the buttons line.
            ui.MoveButton = AddButton(ingame, "Move", ui.MoveClicked);
            ui.PassButton = AddButton(ingame, "Pass", ui.PassClicked);
            ui.ShootButton = AddButton(ingame, "Shoot", ui.ShootClicked);
            ui.TackleButton = AddButton(ingame, "Tackle", ui.TackleClicked);
            ui.NextButton = AddButton(ingame, "Next", ui.NextBullClicked);
            ui.PrevButton = AddButton(ingame, "Prev", ui.PreviousBullClicked);
            ui.EndButton = AddButton(ingame, "End", ui.EndTurnClick);
            ui.Music = music;
            // The label is a child of the Music button, which hangs straight from the canvas, so
            // it is shown whichever group is up.
            ui.MusicText = Label(AddButton(canvas, "Music", ui.OnMusicClick).gameObject, "MusicText");
            ui.MusicText.text = "Moosic Off";
            return ui;
        }

        /// <summary>
        /// SetParent with false keeps the child's local place, so a new child sits at its parent's
        /// place.
        /// </summary>
        static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            var child = new GameObject(name, components);
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        static Text Label(GameObject parent, string name)
        {
            return Child(parent, name, typeof(RectTransform)).AddComponent<Text>();
        }

        Button AddButton(GameObject parent, string name, Action onClick)
        {
            var button = Child(parent, name, typeof(RectTransform)).AddComponent<Button>();
            button.onClick.AddListener(onClick);
            buttons[name] = button;
            return button;
        }

        /// <summary>
        /// A unit: the model, the ball it carries and the ring that marks it as chosen; the unit's
        /// script shows the last two.
        /// </summary>
        static GameObject Buffle(GameObject parent, string name)
        {
            // Ball and Ring start hidden; Show adds "ball" or "ring" to a unit only while that
            // child is active.
            var unit = Child(parent, name);
            var behaviour = unit.AddComponent<BuffleBehaviour>();
            behaviour.BuffleObject = Child(unit, "Model");
            behaviour.BallObject = Child(unit, "Ball");
            behaviour.BallObject.SetActive(false);
            behaviour.SelectedObject = Child(unit, "Ring");
            behaviour.SelectedObject.SetActive(false);
            return unit;
        }

        /// <summary>
        /// Runs one typed command, then its frames: one, or S seconds of them for "wait S".
        /// Returns false once the program ends.
        /// </summary>
        public bool Execute(string command, TextWriter output)
        {
            // Runs of spaces are dropped, so "  wait   2" reads as "wait 2"; other whitespace is
            // not a separator.
            string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            int frames = 1;
            switch (words.FirstOrDefault())
            {
                // A blank line runs no frame and keeps the program going.
                case null:
                    return true;
                case "click":
                    if (!Click(words[1]))
                    {
                        output.WriteLine(words[1] + " can't be clicked");
                    }
                    break;
                case "point":
                    // "point off" takes the pointer off the pitch; "point 3 4" puts it over tile x
                    // 3, z 4.
                    PlayerLoop.Pointer = words[1] == "off" ? null : (int.Parse(words[1]), int.Parse(words[2]));
                    break;
                case "press":
                    // The press lasts one frame: RunFrame lets go of it at the end, so with "wait
                    // 1" only the first of its 50 frames sees it.
                    PlayerLoop.PressLeftButton();
                    break;
                case "keys":
                    // The axes stay held across frames and later commands until another "keys";
                    // "keys 0 0" lets go.
                    PlayerLoop.HoldAxis("Horizontal", Parse(words[1]));
                    PlayerLoop.HoldAxis("Vertical", Parse(words[2]));
                    break;
                case "wait":
                    // For "wait 1", 1 / 0.02 rounds to 50 frames; for "wait 0.01", 0.5 rounds to 0
                    // and Max raises it to 1, so every command runs at least one frame.
                    frames = Math.Max(1, (int)Math.Round(Parse(words[1]) / FrameStep));
                    break;
                case "show":
                    // Printed before this command's frame runs, so it shows the screen as the
                    // previous command left it.
                    output.Write(Show());
                    break;
                default:
                    // An unknown command still runs its one frame.
                    output.WriteLine("unknown command: " + command);
                    break;
            }
            // Stops as soon as the quitting event has fired, even in the middle of a wait.
            for (int frame = 0; frame < frames && !quitting; frame++)
            {
                PlayerLoop.RunFrame(FrameStep);
            }
            return !quitting;
        }

        /// <summary>A user's click reaches only a button that is shown and interactable.</summary>
        bool Click(string name)
        {
            // An unknown name, a button under any inactive parent, and a button that is not
            // interactable all fail alike, and Execute prints that it can't be clicked.
            if (!buttons.TryGetValue(name, out Button button) || !button.gameObject.activeInHierarchy || !button.interactable)
            {
                return false;
            }
            button.onClick.Invoke();
            return true;
        }

        /// <summary>What the screen shows, read from the scene's objects.</summary>
        public string Show()
        {
            var screen = new StringBuilder();
            // Lists only the score texts that are shown, each with its outline's x distance.
            screen.AppendLine("score: " + string.Join(", ", new[] { ui.HomeText, ui.AwayText }.Where(Shown)
                .Select(text => Quoted(text) + " outline " + Number(text.GetComponent<Outline>().effectDistance.x))));
            // NameText sits under IngameGroup, so the player line appears only while that group is
            // shown.
            if (Shown(ui.NameText))
            {
                var stats = new[] { ui.SpeedText, ui.PassText, ui.HoldText, ui.DribText, ui.ShootText, ui.BlockText, ui.TackText };
                screen.AppendLine("player: " + ui.NameText.text + " " + string.Join(", ", stats.Where(Shown)
                    .Select(stat => stat.gameObject.name + " " + stat.text + " " + Rating(stat.color))));
            }
            if (Shown(ui.SuccessText))
            {
                screen.AppendLine("message: " + Quoted(ui.SuccessText));
            }
            if (Shown(ui.MusicText))
            {
                screen.AppendLine("music: " + Quoted(ui.MusicText));
            }
            // Lists the shown buttons, marking the ones that are not interactable with "(off)".
            screen.AppendLine("buttons: " + string.Join(", ", buttons.Where(pair => pair.Value.gameObject.activeInHierarchy)
                .Select(pair => pair.Key + (pair.Value.interactable ? "" : " (off)"))));
            screen.AppendLine("units: " + string.Join("; ", Controller.BufflesInPlay.Values.Select(unit =>
                unit.CurrentPlayer.Name + " " + Place(unit.transform.position)
                + " facing " + Degrees(unit.BuffleObject.transform.eulerAngles.y)
                + (unit.SelectedObject.activeInHierarchy ? " ring" : "")
                + (unit.BallObject.activeInHierarchy ? " ball" : ""))));
            screen.AppendLine("tiles: " + string.Join(" ", Controller.TilesInPlay.Select(o => Place(o.transform.position))));
            screen.AppendLine("markers: " + string.Join(" ", Controller.MarkersInPlay.Select(o => Place(o.transform.position))));
            if (Controller.TheBall.activeInHierarchy)
            {
                Vector3 ball = Controller.TheBall.transform.position;
                screen.AppendLine($"ball: flying at ({Number(ball.x)}, {Number(ball.y)}, {Number(ball.z)})");
            }
            screen.AppendLine("camera: " + Pose(camera));
            screen.AppendLine("pitch: " + Pose(pitch));
            return screen.ToString();
        }

        /// <summary>
        /// True only when the object and all its parents are active.
        /// </summary>
        static bool Shown(Text text)
        {
            return text.gameObject.activeInHierarchy;
        }

        static string Quoted(Text text)
        {
            return "\"" + text.text + "\"";
        }

        string Rating(Color color)
        {
            // Color is compared field by field, alpha included; any colour other than the good or
            // ok one, the default colour among them, reads as bad.
            return color.Equals(ui.GoodStatColor) ? "good" : color.Equals(ui.OkStatColor) ? "ok" : "bad";
        }

        static string Place(Vector3 position)
        {
            // Height is dropped: the pair is x and z, the same pair that "point" takes.
            return "(" + Number(position.x) + ", " + Number(position.z) + ")";
        }

        static string Pose(Transform transform)
        {
            Vector3 at = transform.position;
            Vector3 turn = transform.eulerAngles;
            return $"at ({Number(at.x)}, {Number(at.y)}, {Number(at.z)}) turned ({Degrees(turn.x)}, {Degrees(turn.y)}, {Degrees(turn.z)})";
        }

        static string Number(float value)
        {
            // Rounds to two places and drops trailing zeros, so 2.0 prints "2" and 1.504 prints
            // "1.5"; adding 0.0 turns -0 into 0, so -0.001 prints "0".
            return (Math.Round(value, 2) + 0.0).ToString("0.##", CultureInfo.InvariantCulture);
        }

        static string Degrees(float angle)
        {
            // Rounds to whole degrees, then wraps 360 to 0, so 359.6 prints "0"; a negative angle
            // keeps its sign, as % does.
            return (Math.Round(angle) % 360 + 0.0).ToString(CultureInfo.InvariantCulture);
        }

        static float Parse(string number)
        {
            // The invariant culture makes "0.5" read the same whatever the machine's locale.
            return float.Parse(number, CultureInfo.InvariantCulture);
        }
    }
}
