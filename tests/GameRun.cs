// Runs the player in this process, as `dotnet run --project player` would, with its own prefs file
// and output; commands go through the player's interpreter.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class GameRun : IDisposable
{
    private readonly StringWriter output = new StringWriter();
    public readonly string PrefsFile;

    public GameRun(string prefsFile = null, string playGamesUser = null)
    {
        PrefsFile = prefsFile ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", PrefsFile);
        Environment.SetEnvironmentVariable("PLAY_GAMES_USER", playGamesUser);
        // The game's internet check names a fixed address: it goes to a closed port on this machine.
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9");
        Engine.Output = output;
        Player.Start();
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
    }
}
