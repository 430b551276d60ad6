// The host's command loop: starts the game, then reads one command a line from standard input until
// its end or until the game quits. See README.md for the commands.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

public static class Commands
{
    /// <summary>
    /// Set when the application quits; the loop checks it before reading each line, so no command
    /// runs after a quit.
    /// </summary>
    private static bool _quit;

    public static void Main()
    {
        // Subscribed before Game.Start so that a quit during the first frame is also seen.
        Application.quitting += () => _quit = true;
        Game.Start();
        for (string line; !_quit && (line = Console.ReadLine()) != null;) Run(line);
    }

    /// <summary>The first live object of that name, or of that name with "(Clone)" after it.</summary>
    public static GameObject Find(string name) =>
        GameObject.Find(name) ?? GameObject.Find(name + "(Clone)") ?? throw new ArgumentException("No object named " + name);

    /// <summary>
    /// Each line is split on spaces, ignoring runs of them. A command whose words fit no pattern
    /// falls to the default branch, and argument or number errors are printed rather than ending
    /// the loop.
    /// </summary>
    public static void Run(params string[] lines)
    {
        foreach (var line in lines)
        {
            var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                switch (w.FirstOrDefault())
                {
                    // Accepts enter, escape or a single letter, followed by down or up, as in "key
                    // z down".
                    case "key" when w.Length == 3 && w[2] is "down" or "up" && (w[1] is "enter" or "escape" || w[1].Length == 1 && char.IsLetter(w[1][0])):
                        Keyboard.Press(w[1], w[2] == "down");
                        break;
                    case "step" when w.Length < 3:
                        // "step" runs one frame and "step 5" runs five; a count of zero or less
                        // runs none.
                        for (var i = w.Length == 2 ? int.Parse(w[1]) : 1; i > 0; i--) Host.Frame();
                        break;
                    case "touch" or "part" when w.Length == 3:
                        // "touch a b" starts a contact and "part a b" ends it; the host reports
                        // the change at the next frame.
                        Host.Touch(Find(w[1]), Find(w[2]), w[0] == "touch");
                        break;
                    case "call" when w.Length == 3:
                        Find(w[1]).SendMessage(w[2]);
                        break;
                    case "show":
                        // The name is rejoined from the remaining words, so names with spaces such
                        // as "Key Z" work; with no name, every root of an active object is shown.
                        var roots = w.Length > 1 ? new[] { Find(string.Join(' ', w.Skip(1))).transform } : UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null);
                        foreach (var root in roots) Show(root, "");
                        break;
                    default:
                        Console.WriteLine("Unknown command: " + line);
                        break;
                }
            }
            catch (Exception e) when (e is ArgumentException or FormatException)
            {
                Console.WriteLine(e.Message);
            }
        }
    }

    private static void Show(Transform t, string indent)
    {
        var g = t.gameObject;
        // Skip(1) leaves out the Transform, which each object receives first.
        var state = string.Join(", ", g.GetComponents<Component>().Skip(1));
        // Compared as printed text, so a forward that prints the same as Vector3.forward gives no
        // facing.
        var facing = t.forward.ToString() == Vector3.forward.ToString() ? "" : $" facing {t.forward}";
        Console.WriteLine($"{indent}{g.name}{(g.tag == "Untagged" ? "" : $" [{g.tag}]")}{(g.activeSelf ? "" : " inactive")} at {t.position}{facing}{(state == "" ? "" : ": " + state)}");
        foreach (Transform child in t) Show(child, indent + "  ");
    }
}
