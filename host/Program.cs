// The start: stands in for the Unity player. It builds the scenes, runs the frames and turns typed
// commands into taps, drags, waits and focus changes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Plays the Unity player's part: a new app start on a save folder, then typed commands
    /// (click, drag, wait, focus, show), each running frames of the engine stand-in.
    /// </summary>
    public class Player
    {
        public const string Usage = "commands: click PATH | drag X1 Y1 X2 Y2 | wait S | focus | show [PATH]";
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public Player(string saveDir)
        {
            Engine.Reset();
            saveDir = Path.GetFullPath(saveDir);
            Directory.CreateDirectory(Path.Combine(saveDir, "cache"));
            Application.persistentDataPath = saveDir;
            Application.temporaryCachePath = Path.Combine(saveDir, "cache");
            // A new process starts with the scripts' statics at their initial values.
            StarControl.CurrentLevel = -1;
            StarControl.CurrentMode = EMode.Easy;
            LevelControl.ShowMode = EMode.Easy;
            Scenes.Set(typeof(IAPManager), "m_StoreController", null);
            Scenes.Set(typeof(IAPManager), "m_StoreExtensionProvider", null);
            Scenes.Set(typeof(Admob), "_isNoAds", false);
            Engine.SceneBuilder = Scenes.Build;
            Engine.Build(Scenes.BuildResources);
            Engine.LoadScene(0);
            Engine.Run(0.5f);
        }

        /// <summary>Runs one typed command; `show` returns its listing, an unknown command the usage line, the others "".</summary>
        public string Do(string commandLine)
        {
            var line = commandLine.Trim();
            int sp = line.IndexOf(' ');
            string cmd = sp < 0 ? line : line.Substring(0, sp), rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            float[] n = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries)
                .Select(s => float.TryParse(s, NumberStyles.Float, Inv, out var f) ? f : float.NaN).ToArray();
            switch (cmd)
            {
                case "click":
                    var button = Resolve(rest).Where(t => t.gameObject.activeInHierarchy)
                        .Select(t => t.GetComponent<Button>()).FirstOrDefault(b => b != null);
                    if (button == null) return "no active button at " + rest;
                    button.onClick.Invoke();
                    Engine.Frame();
                    return "";
                case "drag" when n.Length == 4 && !n.Any(float.IsNaN):
                    Pointer(n[0], n[1], true);
                    Pointer(n[2], n[3], true);
                    Pointer(n[2], n[3], false);
                    Engine.Run(0.5f);
                    return "";
                case "wait" when n.Length == 1 && n[0] >= 0:
                    Engine.Run(n[0]);
                    return "";
                case "focus" when n.Length == 0:
                    Engine.Focus(false);
                    Engine.Frame();
                    Engine.Focus(true);
                    Engine.Frame();
                    return "";
                case "show":
                    var sb = new StringBuilder();
                    var tops = rest == "" ? Engine.Roots.Select(g => g.transform) : Resolve(rest).Take(1);
                    foreach (var t in tops) Show(t, 0, sb);
                    return sb.ToString().TrimEnd('\n');
                default:
                    return Usage;
            }
        }

        /// <summary>Pointer at a world point (as the finger is: the piece follows 0.75 above it) for one frame.</summary>
        void Pointer(float x, float y, bool pressed)
        {
            Engine.Pointer(Camera.main.WorldToScreenPoint(new Vector3(x, y, 0f)), pressed);
            Engine.Frame();
        }

        /// <summary>Every object at PATH ("Root/child/..."), names may repeat (MenuControl adds two "Text").</summary>
        static IEnumerable<Transform> Resolve(string path)
        {
            var parts = path.Trim('/').Split('/');
            IEnumerable<Transform> found = Engine.Roots.Where(g => g != null && g.name == parts[0]).Select(g => g.transform);
            foreach (var part in parts.Skip(1))
                found = found.SelectMany(t => Enumerable.Range(0, t.childCount).Select(t.GetChild)).Where(c => c.name == part).ToList();
            return found.ToList();
        }

        static void Show(Transform t, int depth, StringBuilder sb)
        {
            if (t == null || !t.gameObject.activeInHierarchy) return;
            var p = t.position;
            sb.Append(' ', depth * 2).Append(t.name).Append(" (").Append(F(p.x)).Append(", ").Append(F(p.y)).Append(')');
            foreach (var c in t.gameObject.GetComponents<Component>())
            {
                switch (c)
                {
                    case TextMeshProUGUI tmp: sb.Append(" \"").Append(tmp.text).Append('"'); break;
                    case Text text: sb.Append(" \"").Append(text.text).Append('"'); break;
                    case Image img:
                        sb.Append(" fill=").Append(F(img.fillAmount));
                        if (img.sprite != null) sb.Append(" sprite=").Append(img.sprite.name);
                        break;
                    case SpriteRenderer sr: sb.Append(" color=").Append(Hex(sr.color)); break;
                    case Button: sb.Append(" [button]"); break;
                }
            }
            sb.Append('\n');
            for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), depth + 1, sb);
        }

        static string F(float f) => Math.Round(f, 2).ToString(Inv);

        static string Hex(Color c) => "#" + string.Concat(new[] { c.r, c.g, c.b, c.a }
            .Select(v => ((int)Math.Round(Math.Clamp(v, 0f, 1f) * 255)).ToString("X2")));
    }

    public static class Program
    {
        /// <summary>dotnet run --project host [-- SAVE_DIR]: reads commands from standard input, quits at its end.</summary>
        public static void Main(string[] args)
        {
            Console.OutputEncoding = Encoding.UTF8;
            var player = new Player(args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "save"));
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "" || line.TrimStart().StartsWith('#')) continue;
                Console.WriteLine("> " + line.Trim());
                try
                {
                    var output = player.Do(line);
                    if (output != "") Console.WriteLine(output);
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e);
                }
            }
            Engine.Quit();
        }
    }
}
