// Runs the player in this process, as `dotnet run --project player` would, with its own prefs file
// and output; commands go through the player's interpreter. Also the commands and starts the tests share.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class GameRun : IDisposable
{
    public const string Up = "hold UpArrow 0.1", Down = "hold DownArrow 0.1", Left = "hold LeftArrow 0.1", Right = "hold RightArrow 0.1",
        Step = "wait 0.8", Turn = "wait 1.3", W = "hold W 0.1", S = "hold S 0.1", A = "hold A 0.1", D = "hold D 0.1";

    /// <summary>Turns the tutorial option off in the main menu's options.</summary>
    public static readonly string[] TutorialOff = { "click OptionsBtn", "click TutorialBtn", "click ReturnBtn" };

    /// <summary>From the main menu's start to the level select, once the play button is up.</summary>
    public static readonly string[] ToLevels = { "wait 1.1", "click PlayBtn", "wait 0.5" };

    /// <summary>From the main menu's start to level 1's preview.</summary>
    public static readonly string[] ToPreview = ToLevels.Concat(new[] { "click Level1", "wait 0.5" }).ToArray();

    private readonly StringWriter output = new StringWriter();
    private readonly string prefsFile;
    private bool keep;

    /// <summary>A new run, as at the program's start (the web page not yet connected), with the prefs file
    /// given (kept from another run) or a new one; the file is removed at the end unless kept.</summary>
    public GameRun(string prefsFile = null, string playGamesUser = null, string kongregateUser = null)
    {
        this.prefsFile = prefsFile ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", this.prefsFile);
        Environment.SetEnvironmentVariable("PLAY_GAMES_USER", playGamesUser);
        Environment.SetEnvironmentVariable("KONGREGATE_USER", kongregateUser);
        // The game's internet check names a fixed address: it goes to a closed port on this machine.
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9");
        typeof(KongregateAPI).GetProperty("Connected").SetValue(null, false);
        Engine.Output = output;
        Player.Start();
    }

    /// <summary>A new run into level 1 from the level select, the tutorial option turned off in the
    /// options unless kept, signed in at the preview when a user is given; it stops as soon as the
    /// level has loaded, before its first frame.</summary>
    public static GameRun Level1(bool tutorial = false, string user = null)
    {
        GameRun game = new GameRun(playGamesUser: user);
        if (!tutorial)
        {
            game.Run(TutorialOff);
        }
        game.Run(ToPreview);
        game.Run(user == null ? "wait 0" : "click SignInBtn", "click GoBtn");
        for (int i = 0; i < 100 && Application.loadedLevelName != "1.1"; i++)
        {
            game.Run("wait 0.02");
        }
        return game;
    }

    /// <summary>Steps that many tiles with the arrow command, then the other commands.</summary>
    public static string[] Walk(string arrow, int tiles, params string[] then) =>
        Enumerable.Repeat(new[] { arrow, Step }, tiles).SelectMany(c => c).Concat(then).ToArray();

    /// <summary>A level's result as the save keeps it (reported as 500).</summary>
    public static MapData Cleared(int level, int modifications = 1, float time = 1f) =>
        new MapData { name = "1." + level, modifications = modifications, time = time, bestReportedScore = 500 };

    /// <summary>Adds levels from..to to the save, each with that result.</summary>
    public static SaveData Clear(int from, int to, int modifications = 1, float time = 1f)
    {
        SaveData save = SavesManager.Load();
        save.MapDataList.AddRange(Enumerable.Range(from, to - from + 1).Select(i => Cleared(i, modifications, time)));
        return save;
    }

    /// <summary>Keeps the prefs file for a later run and returns its name.</summary>
    public string Keep()
    {
        keep = true;
        return prefsFile;
    }

    /// <summary>Runs the commands and returns what they printed.</summary>
    public string Run(params string[] commands)
    {
        int start = output.GetStringBuilder().Length;
        foreach (string command in commands)
        {
            Player.Run(command);
        }
        return output.ToString().Substring(start);
    }

    public void Dispose()
    {
        Engine.Output = Console.Out;
        Environment.SetEnvironmentVariable("PLAY_GAMES_USER", null);
        Environment.SetEnvironmentVariable("KONGREGATE_USER", null);
        if (!keep)
        {
            File.Delete(prefsFile);
        }
    }
}
