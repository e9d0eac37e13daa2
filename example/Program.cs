/*
 * Drives the game from a text console: Main registers the scene builders, loads a scene, runs one
 * frame and prints the screen, then reads commands one per line. Execute turns each command into a
 * UI or game action and then advances frames. When a command cannot apply, it returns an error
 * text instead, and Main prints that in place of the screen. Find and PrintScreen both walk the
 * hierarchy through Active, which starts from the roots that Scenes records for the scene built
 * last, so Scenes.Register must run before any scene loads. Only in the "Main" scene does the
 * printout add a state line, which GameLine reads from the managers' singletons.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using MILETEC;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The start: does the engine player's part. It registers the scenes, loads the first one (or
    /// the one named on the command line), then runs one command a line from standard input,
    /// running frames in between, and prints the screen after each.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Every frame runs with this fixed delta of one sixtieth of a second, so wait durations
        /// come out in whole frames.
        /// </summary>
        const float FrameStep = 1f / 60f;

        public static void Main(string[] args)
        {
            Scenes.Register();
            // A scene named on the command line is not checked against EngineHost.Scenes, unlike
            // the scene named in the load command.
            SceneManager.LoadScene(args.Length > 0 ? args[0] : EngineHost.Scenes[0]);
            // One frame runs before the first print, just as Execute runs a frame after each
            // command, so every printout shows the scene after a frame.
            EngineHost.RunFrame(FrameStep);
            PrintScreen();
            string line;
            // The loop ends at end of input. Blank lines are skipped with no echo and no print.
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                Console.WriteLine("> " + line.Trim());
                string error = Execute(line);
                // After an error the screen is not printed again; every error return in Execute
                // comes before any frame runs.
                if (error != null)
                {
                    Console.WriteLine("error: " + error);
                    continue;
                }
                PrintScreen();
            }
        }

        /// <summary>
        /// Runs one command; answers an error text, or null when it ran.
        /// </summary>
        public static string Execute(string line)
        {
            // Splitting with empty entries removed means repeated spaces don't matter. Main passes
            // only non-blank lines, so words has at least one entry.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Game-only commands check this flag. In other scenes they fall through to default,
            // whose error then adds " in this scene".
            bool inGame = SceneManager.GetActiveScene().name == "Main";
            switch (words[0])
            {
                // A when guard that fails, such as a wrong word count, sends the command to
                // default as unknown.
                case "wait" when words.Length == 2:
                    // Frames run until their total reaches the requested seconds. Subtracting half
                    // a step picks the nearest whole frame count despite float drift. Example:
                    // "wait 0.05" gives a limit of 0.05 - 0.0083 = 0.0417; the time values 0,
                    // 0.0167 and 0.0333 pass and 0.05 does not, so 3 frames run. "wait 0" runs
                    // none.
                    for (float time = 0; time < Number(words[1]) - FrameStep / 2; time += FrameStep)
                    {
                        EngineHost.RunFrame(FrameStep);
                    }
                    // Returning here skips the single frame that runs after the other commands.
                    return null;
                case "click" when words.Length == 2:
                    // Only enabled buttons on active objects match, so the buttons of a hidden
                    // menu count as missing.
                    Button button = Find<Button>(words[1]);
                    if (button == null)
                    {
                        return "no active button named " + words[1];
                    }
                    // The click listeners run directly through the event, with no pointer input
                    // involved.
                    button.onClick.Invoke();
                    break;
                // "escape" is the only key word accepted; any other key falls to default.
                case "key" when words.Length == 2 && words[1] == "escape":
                    EngineHost.PressKey(KeyCode.Escape);
                    break;
                case "tap":
                    EngineHost.Touch();
                    break;
                case "slider" when words.Length == 3:
                    Slider slider = Find<Slider>(words[1]);
                    if (slider == null)
                    {
                        return "no active slider named " + words[1];
                    }
                    // Setting the value through the property is what runs the slider's change
                    // listeners, such as those Scenes.MakeVolumeSlider adds.
                    slider.value = Number(words[2]);
                    break;
                case "gui" when words.Length >= 2:
                    // The remaining words are joined back with single spaces, so a GUI label that
                    // contains spaces can be named.
                    EngineHost.ClickGui(string.Join(" ", words, 1, words.Length - 1));
                    break;
                case "load" when words.Length == 2:
                    // The name must be one of EngineHost.Scenes, so a mistyped name is reported
                    // here and never reaches LoadScene.
                    if (!((IList<string>)EngineHost.Scenes).Contains(words[1]))
                    {
                        return "no scene named " + words[1];
                    }
                    SceneManager.LoadScene(words[1]);
                    break;
                case "score" when words.Length == 2 && inGame:
                    Singleton<GameManager>.Instance.SpawnScoreObject(Camera.main.transform.position, Number(words[1]));
                    break;
                case "coin" when inGame:
                    Singleton<GameManager>.Instance.SpawnCoinObject(Camera.main.transform.position);
                    // The popup and the added coin are separate calls, so each "coin" command
                    // raises the owned count by exactly one.
                    Singleton<GameManager>.Instance.AddCoin(1);
                    break;
                case "die" when inGame:
                    Singleton<GameManager>.Instance.GameOver();
                    break;
                case "win" when inGame:
                    // LevelComplete returns at once when no level is loaded or the round is
                    // already over, so "win" outside a level round changes nothing.
                    Singleton<LevelsManager>.Instance.LevelComplete();
                    break;
                case "camera" when words.Length == 3 && inGame:
                    // Only x and y change; z keeps the camera's depth, which Scenes.BuildMain sets
                    // to -10.
                    Camera.main.transform.position = new Vector3(Number(words[1]), Number(words[2]), Camera.main.transform.position.z);
                    break;
                case "show":
                    // "show" runs no frame, so Main prints the screen exactly as it stands.
                    return null;
                default:
                    // The words are rejoined with single spaces, so the error repeats the command
                    // with its spacing normalized.
                    return "unknown command '" + string.Join(" ", words) + "'" + (inGame ? "" : " in this scene");
            }
            // The scene name is taken before the frame so a change of scene during that frame can
            // be detected.
            string scene = SceneManager.GetActiveScene().name;
            EngineHost.RunFrame(FrameStep);
            // A scene loaded at the end of that frame is shown as its first frame draws it.
            if (SceneManager.GetActiveScene().name != scene)
            {
                EngineHost.RunFrame(FrameStep);
            }
            return null;
        }

        /// <summary>
        /// The invariant culture makes "0.5" parse the same whatever the system's decimal separator
        /// is. Text that is not a number throws out of Execute.
        /// </summary>
        static float Number(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The enabled component of type T on the active object named name, or null.
        /// </summary>
        public static T Find<T>(string name) where T : Behaviour
        {
            // The search follows Active's order, parents first. With duplicate names, the first
            // enabled match in that depth-first order wins.
            foreach (GameObject obj in Active())
            {
                T component = obj.GetComponent<T>();
                // An object whose name matches but whose component is missing or disabled is
                // passed over, and the search goes on.
                if (obj.name == name && component != null && component.enabled)
                {
                    return component;
                }
            }
            return null;
        }

        /// <summary>
        /// The active objects of the scene, parents before their children.
        /// </summary>
        static List<GameObject> Active()
        {
            List<GameObject> active = new List<GameObject>();
            // The explicit stack gives a depth-first walk without recursion.
            Stack<Transform> open = new Stack<Transform>();
            // The roots are pushed in reverse so the first root is popped first. The children
            // below are pushed the same way, which keeps hierarchy order.
            for (int i = Scenes.Roots.Count - 1; i >= 0; i--)
            {
                open.Push(Scenes.Roots[i].transform);
            }
            while (open.Count > 0)
            {
                Transform t = open.Pop();
                // An inactive object is dropped along with its whole subtree, since its children
                // are never pushed.
                if (!t.gameObject.activeInHierarchy)
                {
                    continue;
                }
                active.Add(t.gameObject);
                for (int i = t.childCount - 1; i >= 0; i--)
                {
                    open.Push(t.GetChild(i));
                }
            }
            return active;
        }

        /// <summary>
        /// Prints one snapshot: the scene line, then buttons, images and texts. The playing and gui
        /// lines appear only when they have entries, so a missing line means the list was empty.
        /// </summary>
        public static void PrintScreen()
        {
            string scene = SceneManager.GetActiveScene().name;
            List<string> buttons = new List<string>(), images = new List<string>(), texts = new List<string>(), playing = new List<string>();
            foreach (GameObject obj in Active())
            {
                Button button = obj.GetComponent<Button>();
                Image image = obj.GetComponent<Image>();
                Text text = obj.GetComponent<Text>();
                AudioSource audio = obj.GetComponent<AudioSource>();
                // The image check is an else, so an object with both a Button and an Image, such
                // as a shop tab, is listed only under buttons.
                if (button != null && button.enabled)
                {
                    buttons.Add(obj.name);
                }
                else if (image != null && image.enabled)
                {
                    images.Add(obj.name + ImageDetail(image));
                }
                if (text != null && text.enabled)
                {
                    // The text is quoted, so an empty text still shows as "".
                    texts.Add(obj.name + "=\"" + text.text + "\"");
                }
                if (audio != null && audio.isPlaying)
                {
                    // Only sources that are playing are listed, each with its volume to two
                    // decimals.
                    playing.Add(obj.name + " " + audio.volume.ToString("0.00", CultureInfo.InvariantCulture));
                }
            }
            Console.WriteLine("scene " + scene + (scene == "Main" ? GameLine() : ""));
            Console.WriteLine("  buttons: " + string.Join(", ", buttons));
            Console.WriteLine("  images: " + string.Join(", ", images));
            Console.WriteLine("  texts: " + string.Join(", ", texts));
            if (playing.Count > 0)
            {
                Console.WriteLine("  playing: " + string.Join(", ", playing));
            }
            if (EngineHost.GuiButtons.Count > 0)
            {
                Console.WriteLine("  gui: " + string.Join(", ", EngineHost.GuiButtons));
            }
        }

        /// <summary>
        /// Sprites of 100x100, the size Scenes.MakeImage gives, are left out. Other sizes and alpha
        /// below 1 are shown; for example, MenueEffect with alpha 0 prints as "MenueEffect(alpha
        /// 0.00)".
        /// </summary>
        static string ImageDetail(Image image)
        {
            string detail = "";
            if (image.sprite != null && (image.sprite.texture.width != 100 || image.sprite.texture.height != 100))
            {
                detail += " " + image.sprite.texture.width + "x" + image.sprite.texture.height;
            }
            if (image.color.a < 1)
            {
                detail += " alpha " + image.color.a.ToString("0.00", CultureInfo.InvariantCulture);
            }
            // Trim drops the leading space of the first part. With no detail, the name is printed
            // alone.
            return detail.Length > 0 ? "(" + detail.Trim() + ")" : "";
        }

        /// <summary>
        /// The menu and game state, the camera and the background grid's borders, read from the
        /// game's objects (the grid's borders are private, so they are read by reflection).
        /// </summary>
        static string GameLine()
        {
            GameManager game = Singleton<GameManager>.Instance;
            Vector3 camera = Camera.main.transform.position;
            // The field names used here must match BackgroundManager's and the border type's; for
            // a name with no such field GetField returns null, and reading through it fails.
            object border = typeof(BackgroundManager).GetField("backgroundBorder", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Singleton<BackgroundManager>.Instance);
            // Each side is a public field of the border object, cast to float and printed in the
            // invariant culture.
            Func<string, string> side = name => ((float)border.GetType().GetField(name).GetValue(border)).ToString(CultureInfo.InvariantCulture);
            // "paused" is appended only while GameManager.Pause is true.
            return " | menu " + Singleton<GameGUI>.Instance.UIMenueState + " | game " + game.CurrentGameState + " " + game.CurrentGameMode + (game.Pause ? " paused" : "") + " | coins owned " + game.GetCoinsOwned()
                + " | camera " + camera.x.ToString(CultureInfo.InvariantCulture) + "," + camera.y.ToString(CultureInfo.InvariantCulture)
                + " | background x " + side("left") + ".." + side("right") + " y " + side("bottom") + ".." + side("top");
        }
    }
}
