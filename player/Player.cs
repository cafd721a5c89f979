// The player's command interpreter (DESIGN.md, "The player"): each command acts as a person or a
// scene's UI event would, then runs frames; show prints the screen.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Commands read one line at a time; each command changes input or calls game code, then advances
/// the engine by whole frames. Only `show` and unknown commands run no frame.
/// </summary>
public static class Player
{
    /// <summary>
    /// Length of one frame in seconds, used to turn command durations into frame counts. For
    /// example, "wait 1" gives 1 / 0.02 = 50 frames.
    /// </summary>
    private const float FrameSeconds = 0.02f;
    /// <summary>
    /// Whether the mouse button was down after the previous mouse command. The "pressed this frame"
    /// flag is set only on the up-to-down change.
    /// </summary>
    private static bool mouseHeld;

    /// <summary>A new run: everything destroyed, prefs read again, scene 0 loaded.</summary>
    public static void Start()
    {
        // Scenes are registered only when the engine has none, so calling Start again does not
        // register them a second time.
        if (Engine.SceneCount == 0)
        {
            Scenes.Register();
        }
        Engine.Reset();
        // Drops any save data cached by an earlier run.
        SavesManager.SaveDataCache = null;
        // A new run begins with the mouse button up, so the first "mouse ... down" counts as a
        // fresh press.
        mouseHeld = false;
        Engine.LoadScene(0);
    }

    public static void Run(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # are ignored and run no frame.
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return;
        }
        switch (words[0])
        {
            case "call":
                // Words after the method name are joined with single spaces into one string
                // argument. With no such words, only a zero-parameter method is looked for.
                CallMethod(words[1], words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null);
                Frames(1);
                break;
            case "click":
                Click(words[1]);
                Frames(1);
                break;
            case "hold":
                // Key names must match KeyCode exactly, because the parse is case-sensitive. The
                // key stays down for the given seconds, turned into frames, and is released
                // afterwards.
                KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1]);
                Input.SetKey(key, true);
                Frames(Count(words[2]));
                Input.SetKey(key, false);
                break;
            case "tilt":
                Input.SetAcceleration(new Vector3(Number(words[1]), Number(words[2]), Number(words[3])));
                Frames(1);
                break;
            case "touch":
                Touch touch = new Touch();
                // The touch phase is parsed ignoring case. The tap count defaults to 1 when no
                // fifth word is given.
                touch.phase = (TouchPhase)Enum.Parse(typeof(TouchPhase), words[1], true);
                touch.position = new Vector2(Number(words[2]), Number(words[3]));
                touch.tapCount = words.Length > 4 ? int.Parse(words[4]) : 1;
                Input.SetTouches(new[] { touch });
                Frames(1);
                // The touch lasts exactly one frame and is then cleared.
                Input.SetTouches(new Touch[0]);
                break;
            case "mouse":
                // The button counts as held only when the fourth word is "down"; any other or
                // missing word releases it.
                bool held = words.Length > 3 && words[3] == "down";
                // The third flag is true only on the frame the button goes from up to down. Two
                // "mouse 10 20 down" commands in a row report a press on the first only.
                Input.SetMouse(new Vector3(Number(words[1]), Number(words[2]), 0f), held, held && !mouseHeld);
                mouseHeld = held;
                Frames(1);
                break;
            case "scroll":
                Input.SetScroll(Number(words[1]));
                Frames(1);
                // Scroll input lasts a single frame and is then reset to zero.
                Input.SetScroll(0f);
                break;
            case "wait":
                Frames(Count(words[1]));
                break;
            case "show":
                Show();
                break;
            case "quit":
                Application.Quit();
                // The frame is not run if the engine already reports that it has quit, because
                // Frames stops on HasQuit.
                Frames(1);
                break;
            default:
                // Unknown commands only print a message; no frame runs.
                Engine.Output.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    private static float Number(string text)
    {
        // Invariant culture makes "0.5" parse with a dot whatever the machine's locale.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    private static int Count(string seconds)
    {
        // Rounds to the nearest frame count, with a minimum of one. "0.03" gives 1.5, which
        // Math.Round makes 2 (half to even). "0.01" gives 0.5, which rounds to 0 and is raised to
        // 1.
        return Math.Max(1, (int)Math.Round(Number(seconds) / FrameSeconds));
    }

    private static void Frames(int count)
    {
        // Stops early once the engine reports it has quit, so later frames of a long wait are
        // skipped.
        for (int i = 0; i < count && !Engine.HasQuit; i++)
        {
            Engine.RunFrame();
        }
    }

    private static void CallMethod(string component, string method, string arg)
    {
        // Matches the simple type name only and takes the first enabled component among the active
        // ones.
        MonoBehaviour target = Engine.ActiveComponents<MonoBehaviour>().FirstOrDefault(c => c.GetType().Name == component && c.enabled);
        if (target == null)
        {
            Engine.Output.WriteLine("no active " + component);
            return;
        }
        // Takes the first public instance method with that name and zero or one parameter,
        // depending on whether an argument was given.
        MethodInfo m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
            .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
        if (m == null)
        {
            Engine.Output.WriteLine("no method " + component + "." + method);
            return;
        }
        // The argument text is converted to the parameter's type. For example, "2.5" becomes a
        // float for a float parameter.
        object[] args = arg == null ? null : new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
        try
        {
            m.Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            // An exception inside the called method is logged instead of ending the run; the
            // command's frame still runs afterwards.
            Debug.LogException(e.InnerException);
        }
    }

    private static void Click(string name)
    {
        // Objects with the same name are skipped unless their Button is enabled and interactable.
        // The first one that qualifies is clicked.
        Button button = Engine.ActiveObjects().Where(g => g.name == name).Select(g => g.GetComponent<Button>())
            .FirstOrDefault(b => b != null && b.enabled && b.interactable);
        if (button == null)
        {
            Engine.Output.WriteLine("no active button " + name);
            return;
        }
        // Runs the button's onClick listeners directly, as a UI click would.
        button.onClick.Invoke();
    }

    /// <summary>Prints the scene, the active texts and buttons, GUI labels, and the player in a level.</summary>
    public static void Show()
    {
        Engine.Output.WriteLine("scene: " + Application.loadedLevelName);
        foreach (GameObject go in Engine.ActiveObjects())
        {
            Text text = go.GetComponent<Text>();
            if (text != null && text.enabled)
            {
                // Newlines are escaped so each text stays on one output line.
                Engine.Output.WriteLine("text " + go.name + ": " + text.text.Replace("\n", "\\n"));
            }
            Button button = go.GetComponent<Button>();
            if (button != null && button.enabled)
            {
                // Disabled buttons are not listed; non-interactable ones are listed with a note.
                Engine.Output.WriteLine("button " + go.name + (button.interactable ? "" : " (not interactable)"));
            }
        }
        foreach (string label in GUI.Labels)
        {
            Engine.Output.WriteLine("label: " + label);
        }
        ControlHandler player = ControlHandler.Instance;
        // The player line is printed only when a ControlHandler instance exists and is active in
        // the hierarchy. Scenes without one print no player line.
        if (player != null && player.gameObject.activeInHierarchy)
        {
            Engine.Output.WriteLine("player: position " + player.transform.position + " rotation " + player.transform.eulerAngles
                + " stepper " + (player.StepperTrans == null ? "none" : player.StepperTrans.name)
                + " modifications " + player.ModificationsCounter + " timeScale " + Time.timeScale);
        }
    }
}
