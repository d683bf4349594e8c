/*
 * Registers the scene builders, plugs in a virtual joystick and loads "Splash", then treats each
 * line of standard input as one command. Commands either advance simulated time through Host,
 * change held input, call a public method of a live component by reflection, or print a text
 * summary of the screen. The loop ends at end of input, on a "quit" line, or once Host reports
 * that the game asked to quit. A failing command only prints its exception message, and the next
 * line is still read.
 */
using System;
using System.Globalization;
using System.Reflection;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The example host: does the engine's part on the engine stand-in. It loads the first scene and
/// runs the game from commands typed on standard input (see README).
/// </summary>
public static class Program
{
    /// <summary>
    /// Created once in Main and used only by the "pad" command.
    /// </summary>
    public static Joystick joystick;

    public static void Main()
    {
        // Every builder is registered before the first load names a scene.
        Scenes.Register();
        joystick = ReInput.PlugJoystick();
        SceneManager.Load("Splash");
        string line;
        // QuitRequested is checked before each read, so a quit raised by the last command ends the
        // loop without waiting for more input; a null from ReadLine means end of input.
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Compared after trimming, so "  quit " also stops; nothing after it runs.
            if (line.Trim() == "quit") break;
            // Any exception is reported and skipped, including one from a missing word: "wait"
            // with no number fails on w[1] and the loop goes on.
            try { Run(line); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        }
    }

    /// <summary>
    /// Invariant culture makes "." the decimal separator on every machine, so "0.5" always reads as
    /// one half.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    public static void Run(string line)
    {
        // Runs of spaces count as one separator, so "hold   Space" gives two words; tabs are not
        // separators.
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A blank or all-space line does nothing.
        if (w.Length == 0) return;
        switch (w[0])
        {
            case "wait": Host.RunSeconds(Number(w[1])); break;
            case "hold": Hold(w[1], true); break;
            case "release": Hold(w[1], false); break;
            // The key is down for one frame and up for the next, so the game sees a separate press
            // and release.
            case "press": Hold(w[1], true); Host.RunFrames(1); Hold(w[1], false); Host.RunFrames(1); break;
            case "axis": Host.SetAxis(w[1], Number(w[2])); break;
            // Same one-frame press and release, but on a button of the virtual joystick.
            case "pad": joystick.SetButton(w[1], true); Host.RunFrames(1); joystick.SetButton(w[1], false); Host.RunFrames(1); break;
            // Words from the fourth on are joined again with single spaces into one argument:
            // "click T M Slot  3" passes "Slot 3".
            case "click": Click(w[1], w[2], w.Length > 3 ? string.Join(" ", w, 3, w.Length - 3) : null); break;
            case "show": Console.Write(Show()); break;
            default: Console.WriteLine("unknown command: " + w[0]); break;
        }
    }

    static void Hold(string name, bool held)
    {
        // Enum.TryParse also accepts numeric strings, so a name such as "3" becomes a KeyCode
        // value, not a button; other names that aren't KeyCode members go to Host.SetButton.
        if (Enum.TryParse(name, out KeyCode key)) Host.SetKey(key, held);
        else Host.SetButton(name, held);
    }

    /// <summary>Calls a public method of the scene's active component of that type, as a UI button would.</summary>
    static void Click(string type, string method, string arg)
    {
        // The type is looked up by full name in the assembly that contains MenuManager.
        Type t = typeof(MenuManager).Assembly.GetType(type) ?? throw new Exception("no type " + type);
        UnityEngine.Object target = UnityEngine.Object.FindObjectOfType(t) ?? throw new Exception("no active " + type);
        // The first public method, inherited ones included, whose name matches and whose parameter
        // count is 0 without an argument or 1 with one, is invoked; any other overloads are
        // skipped.
        foreach (MethodInfo m in t.GetMethods())
        {
            if (m.Name != method || m.GetParameters().Length != (arg == null ? 0 : 1)) continue;
            object[] args = arg == null ? null : new[] { Convert(arg, m.GetParameters()[0].ParameterType) };
            m.Invoke(target, args);
            return;
        }
        throw new Exception("no method " + method);
    }

    static object Convert(string arg, Type type)
    {
        // A GameObject parameter is resolved by name among all GameObjects, inactive ones
        // included, and the first match wins.
        if (type == typeof(GameObject)) return Array.Find(UnityEngine.Object.FindObjectsOfType(typeof(GameObject), true), o => o.name == arg) ?? throw new Exception("no object " + arg);
        if (type == typeof(string)) return arg;
        // Other types go through ChangeType with invariant culture, so "3" becomes int 3 and
        // "true" becomes bool true.
        return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
    }

    /// <summary>What the screen shows: the scene, the hero, the slot and the texts.</summary>
    public static string Show()
    {
        var sb = new System.Text.StringBuilder();
        sb.AppendLine("scene: " + SceneManager.GetActiveScene().name);
        // Hero lines print only while both a GameManager and a PlayerController exist, which is
        // the case in level scenes.
        if (GameManager.instance != null && PlayerController.instance != null)
        {
            PlayerController p = PlayerController.instance;
            sb.AppendLine("state: " + GameManager.instance.gameState);
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "player: x={0:F2} y={1:F2} vx={2:F2} vy={3:F2} anim={4}",
                p.transform.position.x, p.transform.position.y, p.rb.velocity.x, p.rb.velocity.y, p.currentAnimation));
        }
        if (SaveManager.instance != null)
        {
            // Reads the record of the slot that saveState marks as current.
            Slot s = SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot];
            // Powers print as one digit per flag, so flags {true, false, true} show as "101".
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "slot: {0} level={1} spawn={2} gems={3} repair={4} powers={5} deaths={6} time={7:F1} ng+={8}",
                SaveManager.instance.saveState.currentSlot, s.levelName, s.positionIdInLevel, s.gemsCount, s.repairMatCount,
                string.Join("", Array.ConvertAll(s.powers, b => b ? "1" : "0")), s.death, s.playedTime, s.newgameplus));
        }
        // Empty texts are skipped; legacy Text lines come before TextMeshPro lines.
        foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
            if (t.text != "") sb.AppendLine("text: " + t.text);
        foreach (TextMeshProUGUI t in UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>())
            if (t.text != "") sb.AppendLine("text: " + t.text);
        return sb.ToString();
    }
}
