using System.IO;
using System.Linq;
using Host;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The app started on a new save folder through the host, driven by the host's commands.</summary>
class Game
{
    public readonly string Dir;
    public readonly string Started;
    public Player Player;

    /// <summary>stars: a Level.dat to start from, such as {"Easy":[3]}.</summary>
    public Game(string stars = null)
    {
        Dir = World.Fresh();
        if (stars != null) File.WriteAllText(Path.Combine(Dir, "Level.dat"), stars);
        Started = World.Output(() => Player = new Player(Dir));
    }

    /// <summary>Runs the commands; what they print and return.</summary>
    public string Do(params string[] commands) =>
        World.Output(() =>
        {
            foreach (var command in commands) System.Console.WriteLine(Player.Do(command));
        });

    /// <summary>The object at a path from a scene root, such as "Canvas/Menu/Play".</summary>
    public static Transform At(string path)
    {
        var parts = path.Split('/', 2);
        var root = Engine.Roots.Last(r => r.name == parts[0]).transform;
        return parts.Length == 1 ? root : root.Find(parts[1]);
    }

    public static bool Active(string path) => At(path).gameObject.activeSelf;
    public static string Text(string path) => At(path).GetComponent<TextMeshProUGUI>().text;
    public static float Fill(string path) => At(path).GetComponent<Image>().fillAmount;

    static Transform Level => At("LevelControl").GetChild(0);
    public static Routes Piece(int number) => Level.GetComponentsInChildren<Routes>()[number - 1];
    public static Node Cell(int x, int y) => Level.Find($"Cell({x},{y})").GetComponent<Node>();

    /// <summary>The pointer held down at a world point for a frame, as the drag command moves it.</summary>
    public static void Hold(float x, float y)
    {
        Engine.Pointer(Camera.main.WorldToScreenPoint(new Vector3(x, y)), true);
        Engine.Frame();
    }

    public void NoErrors() => Assert.Empty(Engine.Exceptions);
}
