// The console host, playing the engine's part: it registers the scenes, loads the menu and turns
// each typed command (see README.md) into taps, touches, walking or waiting. After each command it
// prints the scene and game state, the objects shown or hidden since, and every text on screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The command host. It keeps only the state between two reports: _shown and _scene. Each command
/// runs one Run call, and then Report prints what changed.
/// </summary>
public static class Program
{
    /// <summary>
    /// Each command advances the engine in steps of this length, which gives 30 frames per
    /// simulated second.
    /// </summary>
    public const float FrameSeconds = 1f / 30f;
    /// <summary>
    /// The paths of the objects that were active at the previous report, compared with the current
    /// set to print what was shown or hidden.
    /// </summary>
    static HashSet<string> _shown = new HashSet<string>();
    /// <summary>
    /// Starts at -1, so the first report always counts as a scene change.
    /// </summary>
    static int _scene = -1;

    public static void Main()
    {
        // Start loads the menu, and the first Report prints it before any command is read.
        Start();
        Report();
        string line;
        // The loop ends on any of three things: the engine's quit flag, the end of input (ReadLine
        // gives null), or a line that is "quit" once trimmed.
        while (!Engine.quitCalled && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            // A failing command is printed and the loop goes on. A path that Find does not resolve
            // throws a NullReferenceException, and a bad number throws a FormatException. The
            // report still runs afterwards.
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("cannot do '" + line + "': " + e.Message);
            }
            Report();
        }
    }

    public static void Start()
    {
        Engine.sceneBuilder = Scenes.Build;
        Engine.LoadScene(0);
        // One frame right after loading gives every awake behaviour its Start before the first
        // report.
        Engine.Frame(FrameSeconds);
    }

    public static void Run(string line)
    {
        // Words are split on single spaces, and arg rejoins everything after the command. So "walk
        // ExitDoor" gives arg "ExitDoor", and a path keeps any spaces inside it.
        string[] words = line.Trim().Split(' ');
        string arg = string.Join(" ", words.Skip(1));
        // Looked up before the switch. In the menu scene there is no Player, so walk, face and hit
        // throw there, and Main catches it.
        GameObject player = GameObject.Find("Player");
        switch (words[0])
        {
            case "click":
                Button button = GameObject.Find(arg)?.GetComponent<Button>();
                // The Button's bool test fails on null as well as on a destroyed button. A button
                // that is present but not interactable is reported the same way as a missing one.
                if (button && button.interactable)
                {
                    button.onClick.Invoke();
                }
                else
                {
                    Console.WriteLine("no button to tap at " + arg);
                }
                break;
            case "set":
                // Only sets the slider's value and returns without running a frame. The path is
                // words[1], so here it cannot contain a space.
                GameObject.Find(words[1]).GetComponent<Slider>().value = Number(words[2]);
                return;
            case "press":
                // ETCInput.Press marks the control for the next frame number. The Frame after the
                // switch first increments frameCount, so GetButtonDown is true for the control
                // during that one frame only.
                if (GameObject.Find("MainCanvas/" + arg))
                {
                    ETCInput.Press(arg);
                }
                else
                {
                    Console.WriteLine(arg + " is not shown");
                }
                break;
            case "wait":
                // The loop runs one frame fewer than the rounded count, because the Frame after
                // the switch supplies the last one. For example, wait 2 gives Math.Round(60) = 60,
                // so 59 frames here plus 1 makes 60. Wait 0 still runs that one frame.
                for (int i = 1; i < Math.Round(Number(arg) / FrameSeconds); i++)
                {
                    Engine.Frame(FrameSeconds);
                }
                break;
            case "walk":
                // Four words set x, y, z directly; anything else moves onto the named object's
                // world position. Player is a root, so its localPosition is its world position.
                // Standing on a zone makes the engine's trigger check fire on the next frame.
                player.transform.localPosition = words.Length == 4 ? new Vector3(Number(words[1]), Number(words[2]), Number(words[3])) : GameObject.Find(arg).transform.position;
                break;
            case "face":
                // Places the player 1.5 units short of the object along z, which is
                // Vector3.forward.
                player.transform.localPosition = GameObject.Find(arg).transform.position - Vector3.forward * 1.5f;
                break;
            case "hit":
                player.GetComponent<PlayerDamage>().damageControl = Number(arg);
                break;
            default:
                // An unknown command prints the list and returns without running a frame.
                Console.WriteLine("commands: click PATH, set PATH VALUE, press NAME, wait SECONDS, walk NAME, walk X Y Z, face NAME, hit POINTS, quit");
                return;
        }
        // Every other command ends with exactly one frame, so the effects of a click or a press
        // are reported.
        Engine.Frame(FrameSeconds);
    }

    static float Number(string text)
    {
        // The invariant culture means "0.5" is read with a dot whatever the machine's locale.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    static void Report()
    {
        int scene = SceneManager.GetActiveScene().buildIndex;
        // The game state is printed only in levels; index 0 is the menu.
        Console.WriteLine("[scene " + scene + (scene > 0 ? ", " + GameGlobals.mainGameState : "") + "]");
        // On a scene change the old paths are dropped. Otherwise a path that both scenes share,
        // such as MainCanvas, would not show up as newly shown.
        if (scene != _scene)
        {
            _scene = scene;
            _shown.Clear();
        }
        var active = new HashSet<string>();
        var texts = new List<string>();
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            Walk(root.transform, root.name, active, texts);
        }
        Changes("shown: ", active.Except(_shown).ToList());
        Changes("hidden: ", _shown.Except(active).ToList());
        _shown = active;
        texts.ForEach(Console.WriteLine);
    }

    // Prints the topmost of the changed objects: a panel, not each of its children.
    static void Changes(string title, List<string> paths)
    {
        // The parent path is everything before the last '/'. A path is kept only if its parent is
        // not in the list too. For "MainCanvas/Quit" and "MainCanvas/Quit/Yes", only the first is
        // printed. For a root name, LastIndexOf gives -1, Math.Max makes it 0 and the parent is
        // "", so roots are always kept.
        var top = paths.Where(p => !paths.Contains(p.Substring(0, Math.Max(p.LastIndexOf('/'), 0)))).ToList();
        if (top.Count > 0)
        {
            Console.WriteLine(title + string.Join(", ", top));
        }
    }

    static void Walk(Transform t, string path, HashSet<string> active, List<string> texts)
    {
        // An inactive object ends the walk for its whole subtree, so its children count as hidden
        // as well.
        if (!t.gameObject.activeInHierarchy)
        {
            return;
        }
        active.Add(path);
        Text text = t.GetComponent<Text>();
        // Only enabled Text components with non-empty text are printed, which leaves out the
        // placeholders the scenes create with "".
        if (text && text.enabled && text.text != "")
        {
            texts.Add("  " + path + ": " + text.text);
        }
        foreach (Transform child in t)
        {
            // Paths are joined with '/' in the same form the commands pass to GameObject.Find.
            Walk(child, path + "/" + child.gameObject.name, active, texts);
        }
    }
}
