using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the game as the example does, from a fresh install, and reads what the player would see
// and hear.
static class Play
{
    static StringWriter _heard;

    // A fresh install, launched: the language picker is up.
    public static void Launch()
    {
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1f;
        Engine.quitCalled = false;
        Console.SetOut(_heard = new StringWriter());
        Program.Start();
    }

    // A fresh install with its first-run language picked (0 English, 1 Türkçe).
    public static void FirstLaunch(int language = 0)
    {
        Launch();
        Do("click MainCanvas/Languages/" + (language == 0 ? "English" : "Turkish"));
    }

    // Level n of a fresh install, past its briefing.
    public static void Level(int n)
    {
        FirstLaunch();
        Engine.LoadScene(n);
        Do("wait 3", "click MainCanvas/Info/Ok");
    }

    public static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Program.Run(command);
        }
    }

    public static void Walk(Vector3 p)
    {
        Do(FormattableString.Invariant($"walk {p.x} {p.y} {p.z}"));
    }

    public static bool Shown(string path) => GameObject.Find(path);

    public static T Get<T>(string path) => GameObject.Find(path).GetComponent<T>();

    public static string Text(string path) => Get<Text>(path).text;

    // The contents of the five rows of the LevelFailed or LevelCompleted screen.
    public static string[] Rows(string screen) =>
        new[] { "firstRow", "secondRow", "thirdRow", "fourthRow", "lastRow" }.Select(r => Text("MainCanvas/" + screen + "/Container/" + r + "/content")).ToArray();

    // How many times a sound, animation or browser line was printed since the launch.
    public static int Heard(string line) => _heard.ToString().Split(Environment.NewLine).Count(l => l == line);

    public static int Scene => SceneManager.GetActiveScene().buildIndex;
}
