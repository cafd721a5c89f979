// The start: does the engine player's part. It registers the build list, loads scene 0 and runs
// the typed commands from standard input until quit or the end of input, which quits too.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Player.Start();
        string line;
        while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
        {
            Player.Run(line);
        }
        // The end of input closes the player's window, which quits the application as quit does.
        if (!Engine.HasQuit)
        {
            Player.Run("quit");
        }
    }
}
