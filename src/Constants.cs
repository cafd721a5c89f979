/*
 * Holds shared configuration: build flags, a lookup from round name to leaderboard identifier, and
 * timing and sensing values.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Constants
{
    public static readonly bool DebugMode = false;
    public static readonly bool KongregateVersion = true;
    
    /// <summary>
    /// Keys are the round names 1.1 through 1.20, plus GLOBAL for the overall board. A name not
    /// listed has no entry, so indexing with it throws KeyNotFoundException.
    /// </summary>
    public static readonly Dictionary<string, string> RoundNameForLeaderboard = new Dictionary<string, string>()
    {
        { "1.1", "LEADERBOARD_ID_1_1" },
        { "1.2", "LEADERBOARD_ID_1_2" },
        { "1.3", "LEADERBOARD_ID_1_3" },
        { "1.4", "LEADERBOARD_ID_1_4" },
        { "1.5", "LEADERBOARD_ID_1_5" },
        { "1.6", "LEADERBOARD_ID_1_6" },
        { "1.7", "LEADERBOARD_ID_1_7" },
        { "1.8", "LEADERBOARD_ID_1_8" },
        { "1.9", "LEADERBOARD_ID_1_9" },
        { "1.10", "LEADERBOARD_ID_1_10" },
        { "1.11", "LEADERBOARD_ID_1_11" },
        { "1.12", "LEADERBOARD_ID_1_12" },
        { "1.13", "LEADERBOARD_ID_1_13" },
        { "1.14", "LEADERBOARD_ID_1_14" },
        { "1.15", "LEADERBOARD_ID_1_15" },
        { "1.16", "LEADERBOARD_ID_1_16" },
        { "1.17", "LEADERBOARD_ID_1_17" },
        { "1.18", "LEADERBOARD_ID_1_18" },
        { "1.19", "LEADERBOARD_ID_1_19" },
        { "1.20", "LEADERBOARD_ID_1_20" },
        { "GLOBAL", "LEADERBOARD_ID_GLOBAL" }
    };

    /// <summary>
    /// The durations of one quarter-turn and one cell move. The rotate and move control base
    /// classes pass these to Utils.GetTimeMultiplayer.
    /// </summary>
    public const float RotateTimeInSeconds = 1.2f;

    public const float MoveTimeInSeconds = 0.7f;

    public const float ResultScreenShowTime = 2f;

    public const float AdjustCameraInSeconds = 1f;

    /// <summary>
    /// Length used for stepper raycasts, in world units.
    /// </summary>
    public const float RaycastForStepperDistance = 0.4f;

    public const float timeForAcceMeasurement = 0.3f;

    public const float valueChangeForAcce = 0.35f;

    public const float TimeToRestartAfterLaserHit = 1f;
}
