// The start: does the host's part that Unity does for the game. It registers the scenes, loads scene 0
// and plays the game from commands read one a line, at 60 frames to a second of game time.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    /// <summary>
    /// Length of one frame in seconds of game time; both the first frame and wait step by it.
    /// </summary>
    const float Frame = 1 / 60f;

    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene(0);
        // LoadScene only queues the index, so this first frame is what builds scene 0 and runs its
        // Awake and Start before any command is read.
        Engine.Frame(Frame);
        string line;
        // Reading stops at the end of input or once the game has quit, even partway through the
        // commands.
        while (!Application.HasQuit && (line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            var rest = string.Join(' ', words.Skip(1));
            try
            {
                switch (words[0])
                {
                    case "wait":
                        // The seconds are rounded to whole frames. For example, wait 1.5 gives 1.5
                        // / (1/60) = 90 frames, while wait 0.005 gives 0.3, which rounds to none.
                        for (var frames = Math.Round(Number(rest) / Frame); frames > 0 && !Application.HasQuit; frames--) Engine.Frame(Frame);
                        break;
                    case "press": Input.Press(Enum.Parse<KeyCode>(rest)); break;
                    case "hold": Input.Buttons.Add(rest); break;
                    case "release": Input.Buttons.Remove(rest); break;
                    // A missing word throws IndexOutOfRangeException and a bad number throws
                    // FormatException; the catch below answers both.
                    case "axis": Input.Axes[words[1]] = Number(words[2]); break;
                    case "mouse": Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0); break;
                    case "click":
                    case "toggle":
                        if (!Scenes.Use(rest)) Console.WriteLine(rest + " doesn't show");
                        break;
                    case "pick":
                        // The last word is the value and every word before it is the name, so pick
                        // Resolution 3 chooses option 3 of the control named Resolution.
                        var name = string.Join(' ', words[1..^1]);
                        if (!Scenes.Use(name, int.Parse(words[^1]))) Console.WriteLine(name + " doesn't show");
                        break;
                    case "show": Scenes.Show(); break;
                    default: throw new FormatException();
                }
            }
            catch (Exception e) when (e is FormatException or ArgumentException or IndexOutOfRangeException)
            {
                Console.WriteLine("I don't know: " + line);
            }
        }
    }

    /// <summary>
    /// Invariant culture, so 0.5 reads as a half whatever the machine's locale.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);
}
