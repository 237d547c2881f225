using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the example's level on a fresh engine with its own prefs file; Debug lines land in Log.
public abstract class LevelTest : IDisposable
{
    /// <summary>
    /// Everything written to the console lands here, from every session of the test.
    /// </summary>
    readonly StringWriter log = new();
    /// <summary>
    /// A fresh file per test, so no PB, slot or rebind carries over from another test.
    /// </summary>
    readonly string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");

    protected LevelTest()
    {
        // Set before Start, so the session's prefs go to this file; one test reads it back through
        // the same variable.
        Environment.SetEnvironmentVariable("PLAYERPREFS", prefs);
        Console.SetOut(log);
        Level.Start(new string[0]);
    }

    // Quits and starts the example again on the same prefs: a new session.
    protected static void Restart(params string[] args)
    {
        Engine.Quit();
        Level.Start(args);
    }

    protected static void Run(params string[] commands)
    {
        foreach (var command in commands)
            Level.Command(command);
    }

    /// <summary>
    /// Counts across the whole log, including sessions before a Restart.
    /// </summary>
    protected int Logged(string line) => Regex.Matches(log.ToString(), Regex.Escape(line)).Count;
    protected static GameObject Obj(string name) => Engine.Objects.Single(o => o.name == name);
    protected static T Get<T>(string name) => Obj(name).GetComponent<T>();
    protected static string Text(string name, int index = 0) => Obj(name).GetComponents<TMP_Text>()[index].text;
    protected static bool Playing(string name) => Get<AudioSource>(name).isPlaying;
    protected static Vector3 PlayerPosition => Obj("Player").transform.position;
    protected static float TimerTime => Get<SpeedrunTimer>("Timmah").GetCurrentTime();

    public void Dispose()
    {
        Engine.Quit();
        File.Delete(prefs);
    }
}
