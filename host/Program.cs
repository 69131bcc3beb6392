// The start: does Unity's part for the game's scripts. Builds the first scene in code, runs the
// player loop and plays the game on commands read from standard input (see README.md).
using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        /// <summary>
        /// Main runs the whole session: it settles the save location, builds one scene, advances
        /// one frame, then feeds each input line to Run until the game asks to quit or input ends,
        /// and returns 0 in both cases.
        /// </summary>
        public static int Main(string[] args)
        {
            // Setting: where the save file goes (--data DIR, or GAME_DATA_PATH, or ./PersistentData).
            string dataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
            // The bound i + 1 < args.Length makes sure a value follows "--data", so a trailing
            // "--data" is ignored. The loop does not stop at the first match, so "--data a --data
            // b" gives "b", and any match replaces the environment value.
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--data")
                {
                    dataPath = args[i + 1];
                }
            }
            // A null or empty path leaves Application.persistentDataPath as it was; GetFullPath
            // turns a relative path into an absolute one against the current directory.
            if (!string.IsNullOrEmpty(dataPath))
            {
                Application.persistentDataPath = Path.GetFullPath(dataPath);
            }

            // --scene OrbitRivals: the side game's own scene instead of the game.
            int scene = Array.IndexOf(args, "--scene") + 1;
            // Array.IndexOf gives -1 when "--scene" is absent, so scene is 0 and the main game is
            // built. The check scene < args.Length covers "--scene" as the last argument, and any
            // name other than OrbitRivals also builds the main game.
            if (scene > 0 && scene < args.Length && args[scene] == "OrbitRivals") Scene.BuildOrbitRivals(); else Scene.Build();
            // Runs one frame before any command is read, so the controller's first state is
            // printed, if the controller exists by then, ahead of the first echoed command.
            Step(1);

            string line;
            // quitRequested is checked before reading, so a command that asks to quit ends the
            // loop without waiting for another line; ReadLine returns null at end of input.
            while (!Application.quitRequested && (line = Console.In.ReadLine()) != null)
            {
                Run(line.Trim());
            }
            return 0;
        }

        /// <summary>Runs one command: wait, press, hold, release, click, select, show.</summary>
        public static void Run(string line)
        {
            // Blank lines and lines starting with # are dropped before the echo, so they leave no
            // trace in the output.
            if (line.Length == 0 || line.StartsWith("#"))
            {
                return;
            }
            // At most two parts: the verb and everything after it, so an argument such as an
            // object path may contain spaces. The argument is trimmed again so extra spaces after
            // the verb do not reach the lookups.
            string[] parts = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            string arg = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            // Echoed before running, so any output a command produces appears under its own line.
            Console.WriteLine("> " + line);
            switch (parts[0])
            {
                case "wait":
                    // The argument is a frame count; zero or a negative number runs no frames.
                    Step(int.Parse(arg));
                    break;
                case "press":
                    // The key is down for one frame and up for the next, so the game sees the
                    // press and the release in separate frames; press advances two frames in all.
                    SetKey(arg, true);
                    Step(1);
                    SetKey(arg, false);
                    Step(1);
                    break;
                case "hold":
                    // hold and release only change the key state; the game sees the change only
                    // when a later command runs frames.
                    SetKey(arg, true);
                    break;
                case "release":
                    SetKey(arg, false);
                    break;
                case "click":
                    // The frame after the click lets its effects run before the next command is
                    // read.
                    UICamera.HostClick(FindOrSay(arg));
                    Step(1);
                    break;
                case "select":
                    UICamera.HostSelect(FindOrSay(arg));
                    Step(1);
                    break;
                case "show":
                    Show(arg);
                    break;
                default:
                    Console.WriteLine("unknown command: " + parts[0]);
                    break;
            }
        }

        /// <summary>
        /// The last state printed; starting at Max makes the first real state differ from it, so
        /// that state gets printed.
        /// </summary>
        static MainGameController.EState s_state = MainGameController.EState.Max;

        /// <summary>Runs frames, printing the game's state when it changes.</summary>
        static void Step(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                EngineLoop.Step();
                // Exists is tested before State, so frames before the controller exists print
                // nothing. A line is printed only on a frame where the state changes, e.g. "wait
                // 60" across one change prints one line.
                if (MainGameController.Exists && MainGameController.State != s_state)
                {
                    s_state = MainGameController.State;
                    Console.WriteLine("state: " + s_state);
                }
            }
        }

        static void SetKey(string name, bool down)
        {
            KeyCode key;
            // The name must match a KeyCode member exactly, case included, e.g. "Space" or
            // "LeftArrow"; Enum.TryParse also accepts a number string and casts it to KeyCode.
            if (!Enum.TryParse(name, out key))
            {
                Console.WriteLine("unknown key: " + name);
                return;
            }
            Input.SetKey(key, down);
        }

        static GameObject FindOrSay(string path)
        {
            // Returns the object, or null after printing "not found", leaving the null case to the
            // caller.
            GameObject go = EngineLoop.Find(path, true);
            if (go == null)
            {
                Console.WriteLine("not found: " + path);
            }
            return go;
        }

        /// <summary>
        /// Prints whether the object is active, where (local position) and its scale, and under it the
        /// text of every label and 3D text, sprite names, lights, materials, progress bars and audio sources.
        /// </summary>
        static void Show(string path)
        {
            GameObject go = FindOrSay(path);
            if (go == null)
            {
                return;
            }
            StringBuilder sb = new StringBuilder();
            sb.Append(path).Append(": ").Append(go.activeInHierarchy ? "active" : "inactive");
            // position is the world position; localPosition is relative to the parent.
            sb.Append(" at ").Append(go.transform.position).Append(" local ").Append(go.transform.localPosition);
            // GetComponentsInChildren with true includes inactive objects and the object itself,
            // so hidden labels are listed too.
            foreach (UILabel label in go.GetComponentsInChildren<UILabel>(true))
            {
                sb.Append("\n  ").Append(label.name).Append(" = \"").Append(label.text).Append('"');
            }
            foreach (TextMesh text in go.GetComponentsInChildren<TextMesh>(true))
                sb.Append("\n  ").Append(text.name).Append(" = \"").Append(text.text).Append('"');
            foreach (UIProgressBar bar in go.GetComponentsInChildren<UIProgressBar>(true))
            {
                sb.Append("\n  ").Append(bar.name).Append(" = ").Append(bar.value);
            }
            if (go.transform.localScale != Vector3.one)
                sb.Append(" scale ").Append(go.transform.localScale);
            // Sprites without a name are skipped. The atlas shown is its replacement when one is
            // set, else the atlas itself.
            foreach (UISprite sprite in go.GetComponentsInChildren<UISprite>(true))
                if (sprite.spriteName != null)
                    sb.Append("\n  ").Append(sprite.name).Append(" = sprite ").Append(sprite.spriteName).Append(sprite.atlas == null ? "" : " of " + (sprite.atlas.replacement ?? sprite.atlas).name);
            foreach (Light light in go.GetComponentsInChildren<Light>(true))
                sb.Append("\n  ").Append(light.name).Append(" = light ").Append(light.enabled ? "on" : "off");
            foreach (Renderer renderer in go.GetComponentsInChildren<Renderer>(true))
                if (renderer.sharedMaterial != null)
                    sb.Append("\n  ").Append(renderer.name).Append(" = material").Append(renderer.sharedMaterial.ToString());
            // Volume is written with two decimals in the invariant culture, e.g. 0.5 becomes
            // "playing 0.50" whatever the machine's locale.
            foreach (AudioSource source in go.GetComponentsInChildren<AudioSource>(true))
                sb.Append("\n  ").Append(source.name).Append(" = ").Append(source.isPlaying ? "playing " + source.volume.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) : "stopped");
            Console.WriteLine(sb.ToString());
        }
    }
}
