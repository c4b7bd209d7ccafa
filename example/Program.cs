// The start: registers the three scenes, loads the chamber and runs frames of 1/60 s while it
// reads typed commands, one a line, each followed by a status line.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene(0);
        // One frame runs before the first command is read, so the chamber's behaviours have had
        // Start and a first Update before any input arrives.
        Engine.Step();
        string line;
        // Reading stops when a script has called Application.Quit, when input runs out, or on a
        // line that is just quit.
        while (!Engine.Quit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            var overlay = Engine.Overlay is Color color ? $"{color.r:0.00} {color.g:0.00} {color.b:0.00} alpha {color.a:0.00}" : "none";
            Console.WriteLine(FormattableString.Invariant($"-- time {Time.time:0.00}, scene {Engine.SceneName}, overlay {overlay}"));
        }
    }

    static void Run(string[] words)
    {
        // The words between the command and the last word, e.g. "axis Mouse X 0.5" gives "Mouse
        // X"; with fewer than three words the range is empty.
        string name = words.Length > 1 ? string.Join(' ', words[1..^1]) : "";
        // Only the last word is tried as a number, with the invariant culture, so "axis Mouse X
        // 0.5" sets number to 0.5 whatever the machine's locale.
        bool hasNumber = float.TryParse(words.LastOrDefault(), NumberStyles.Float, CultureInfo.InvariantCulture, out float number);
        switch (words.FirstOrDefault())
        {
            // wait runs its own frames, e.g. wait 0.5 gives 30 frames of 1/60 s, and returns so
            // that no extra frame follows.
            case "wait" when words.Length == 2 && hasNumber:
                Engine.Run(number);
                return;
            // Keys, mouse buttons and buttons are cleared at the end of every frame, so each one
            // added here is seen only by the single frame at the end of Run; axis values stay
            // until they are set again.
            case "key" when words.Length == 2 && Enum.TryParse(words[1], out KeyCode key):
                Engine.Keys.Add(key);
                break;
            case "click" when words.Length == 1:
                Engine.MouseButtons.Add(0);
                break;
            case "button" when words.Length == 2:
                Engine.Buttons.Add(words[1]);
                break;
            case "axis" when words.Length >= 3 && hasNumber:
                Engine.Axes[name] = number;
                break;
            // Find also returns inactive objects; the message goes to every behaviour on the
            // target, with the collider itself for a trigger and a Collision around it for a hit.
            case "trigger" or "hit" when words.Length == 3 && Engine.Find(words[1]) is GameObject target && Engine.Find(words[2]) is GameObject other:
                var collider = other.GetComponent<Collider>();
                if (collider == null || !collider.enabled || !other.activeInHierarchy)
                {
                    Console.WriteLine($"nothing happens: {other.name} has no enabled collider on an active object");
                    return;
                }
                target.SendMessage(words[0] == "trigger" ? "OnTriggerEnter" : "OnCollisionEnter", words[0] == "trigger" ? collider : new Collision(collider));
                break;
            // All three coordinates must parse, or the command falls to the default branch; the
            // numbers set a world position.
            case "move" when words.Length == 5 && Engine.Find(words[1]) is GameObject moved && words.Skip(2).All(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out _)):
                var xyz = words.Skip(2).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
                moved.transform.position = new Vector3(xyz[0], xyz[1], xyz[2]);
                break;
            // show only prints, so it returns without running a frame.
            case "show" when words.Length == 2 && Engine.Find(words[1]) is GameObject shown:
                var body = shown.GetComponent<Rigidbody>();
                Console.WriteLine($"{shown.name}: position {shown.transform.position}, rotation {shown.transform.rotation.eulerAngles}, "
                    + $"active {shown.activeInHierarchy}" + (body != null ? $", velocity {body.velocity}" : ""));
                return;
            // Unknown commands, wrong word counts and names that Find does not know all land here,
            // and no frame runs.
            default:
                Console.WriteLine("unknown command or name: " + string.Join(' ', words));
                return;
        }
        Engine.Step();
    }
}
