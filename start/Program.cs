/*
 * The start: does the engine's part for the game. It registers the scenes (Scenes), loads scene 0,
 * runs the frames and takes one command a line from standard input:
 *   wait S                        S seconds of game time
 *   key K                         press and release a key (Space, Escape, PageDown, Alpha1, Keypad1 ...)
 *   hold K S                      press K, hold it S seconds, release it
 *   click Type.Method [A]         what a button wired to that method does: A is its argument, or the
 *                                 name of the object to click when the method takes none
 *   ad finished|skipped|failed    what the viewer does with the next ad
 *   show                          every active text, and what each reel shows (S: scatter)
 *   quit
 * After each command it prints what the engine logged. The save folder is the setting SAVE_DIR.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene((int)SceneID.START);
        Engine.Run(1f);
        Flush();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Console.Write(Command(line));
            Flush();
        }
    }

    static void Flush()
    {
        foreach (string line in Engine.log) Console.WriteLine("  " + line);
        Engine.log.Clear();
    }

    // Runs one command; returns what it prints besides the log.
    public static string Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words.FirstOrDefault())
            {
                case null:
                    return "";
                case "wait":
                    Engine.Run(float.Parse(words[1]));
                    return "";
                case "key":
                case "hold":
                    KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
                    Input.Press(key);
                    Engine.Frame();
                    if (words[0] == "hold") Engine.Run(float.Parse(words[2]));
                    Input.Release(key);
                    Engine.Frame();
                    return "";
                case "click":
                    return Click(words[1], words.Length > 2 ? string.Join(" ", words.Skip(2)) : null);
                case "ad":
                    Advertisement.viewerResult = (ShowResult)Enum.Parse(typeof(ShowResult), words[1], true);
                    return "";
                case "show":
                    return Show();
                case "quit":
                    Application.Quit();
                    return "";
                default:
                    return "unknown command: " + words[0] + "\n";
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is InvalidCastException)
        {
            return "could not run '" + line + "': " + e.Message + "\n";
        }
    }

    static string Click(string target, string argument)
    {
        int dot = target.LastIndexOf('.');
        Type type = typeof(GM).Assembly.GetType(target.Substring(0, Math.Max(dot, 0)));
        MethodInfo method = type?.GetMethod(target.Substring(dot + 1), BindingFlags.Public | BindingFlags.Instance);
        if (method == null) return "no such method: " + target + "\n";
        ParameterInfo[] parameters = method.GetParameters();
        Component component = Engine.Objects.SelectMany(o => o.GetComponents<Component>())
            .FirstOrDefault(c => type.IsInstanceOfType(c) && (parameters.Length > 0 || argument == null || c.name == argument));
        if (component == null) return "nothing active has " + type.Name + (parameters.Length == 0 && argument != null ? " on " + argument : "") + "\n";
        object[] args = parameters.Select(p => p.ParameterType == typeof(string) ? argument
            : p.ParameterType.IsPrimitive ? Convert.ChangeType(argument, p.ParameterType) : null).ToArray();
        try
        {
            method.Invoke(component, args);
        }
        catch (TargetInvocationException e)
        {
            Engine.LogException(target, e.InnerException);
        }
        return "";
    }

    static string Show()
    {
        StringBuilder text = new StringBuilder();
        foreach (GameObject go in Engine.Objects)
        {
            foreach (Component c in go.GetComponents<Component>())
            {
                string shown = (c as Text)?.text ?? (c as TMP_Text)?.text;
                if (!string.IsNullOrEmpty(shown)) text.AppendLine(Engine.Path(go.transform) + ": " + shown.Replace("\n", " / "));
            }
        }
        SlotReel[] reels = Engine.Objects.Select(o => o.GetComponent<SlotReel>()).Where(r => r != null).ToArray();
        if (reels.Length > 0)
        {
            text.AppendLine("reels:");
            for (int row = 0; row < 3; row++)
            {
                text.AppendLine("  " + string.Join(" ", reels.Select(r => r.symbols[row] == GM.slot.scatter ? "S" : r.symbols[row].ToString())));
            }
        }
        return text.ToString();
    }
}
