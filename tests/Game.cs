using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game through the example host on a fresh install and reads what a player
/// sees: the printed screen, the log (sounds, ads, services) and PlayerPrefs. A logged exception fails it.
/// </summary>
public abstract class Game : IDisposable
{
    protected const string A = "399 166", B = "1521 821";
    static readonly TextWriter stdout = Console.Out;
    readonly StringWriter log = new StringWriter();

    protected Game()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "fire-game-tests.json"));
        Frame.Reset();
        PlayerPrefs.DeleteAll();
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Console.SetOut(stdout);
        Assert.DoesNotContain("Exception", log.ToString());
    }

    protected string Log { get { return log.ToString(); } }

    protected int Count(string text)
    {
        return (Log.Length - Log.Replace(text, "").Length) / text.Length;
    }

    protected string Start(string scene = "main")
    {
        Host.Start(scene);
        return Host.Show();
    }

    /// <summary>The app closed and opened again: a new log, the same PlayerPrefs file.</summary>
    protected string Restart()
    {
        Frame.Reset();
        log.GetStringBuilder().Clear();
        return Start();
    }

    protected string Do(params string[] commands)
    {
        foreach (string command in commands)
            Host.Do(command);
        return Host.Show();
    }

    /// <summary>Grabs the piece at one screen point, pulls it to another and lets go.</summary>
    protected string Flick(string piece, string to, double seconds = 0)
    {
        Do("touch began " + piece, "touch moved " + to, "touch ended " + to);
        return seconds > 0 ? Do("wait " + seconds) : Host.Show();
    }

    protected string Merge() { return Flick(A, "226 65", 1); }

    /// <summary>FireB into the kill zone, then Restart for the next try unless it is the last.</summary>
    protected string Fail(int times)
    {
        string screen = "";
        for (int i = 0; i < times; i++)
        {
            screen = Flick(B, "1521 1021", 0.5);
            if (i < times - 1)
                Do("click Btn_Restart", "wait 0.1");
        }
        return screen;
    }
}
