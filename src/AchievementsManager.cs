/*
 * Tracks achievement unlocks in the save data and reports them through GoogleServiceManager. Each
 * Check method returns false at once when its id is already in AchiUnlocked. Otherwise it compares
 * one saved statistic with its threshold and, when the threshold is met, records the id through
 * SaveUnlockAchi and returns true. Reporting is a separate step: ReportAchi sends an id only while
 * the user is signed in and the id is not yet in AchiReported.
 */
using UnityEngine;

public class AchievementsManager
{
	public const string PracticeMakesPerfectId = "ACHIEVEMENT_ID_PRACTICE_MAKES_PERFECT";
	public const string HalfwayId = "ACHIEVEMENT_ID_HALFWAY";
	public const string RotationMasterId = "ACHIEVEMENT_ID_ROTATION_MASTER";
	public const string FinishId = "ACHIEVEMENT_ID_FINISH";
    public const string ScoreId = "ACHIEVEMENT_ID_SPACE_RULER";


	public const string PracticeMakesPerfectText = "Practice makes perfect";
	public const string HalfwayText = "Halfway";
    public const string RotationMasterText = "Rotation master";
    public const string FinishText = "Finish";
    public const string ScoreText = "Space ruler";


    public const int NumberOfRotationForAchi = 2000;
	public const int NumberOfLevelsForHalfway = 10;
    public const int NumberOfLevelsForFinish = 20;
    public const int ScoreForSpaceRuler = 1550000;

    /// <summary>
    /// Unlike the Check methods, this records the unlock with no condition and reports it in the
    /// same call when the user is signed in and the id has not been reported.
    /// </summary>
    public static void UnlockPracticeMakesPerfect()
	{
		SaveUnlockAchi(PracticeMakesPerfectId);

		if(GoogleServiceManager.Instance.IsUserAuthenticated() && !IfReported(PracticeMakesPerfectId))
		{
			GoogleServiceManager.Instance.ReportAchievement(PracticeMakesPerfectId, null);
		}
	}

    public static bool CheckRotationMasterUnlock()
    {
        if (IfUnlock(RotationMasterId))
            return false;

        if (SavesManager.Load().TotalRotationCount >= NumberOfRotationForAchi)
        {
            SaveUnlockAchi(RotationMasterId);
            
            return true;
        }
        return false;
    }

    public static bool CheckHalwayUnlock()
    {
        if (IfUnlock(HalfwayId))
            return false;

        if (SavesManager.ClearedLevelsCount() >= NumberOfLevelsForHalfway)
        {
			SaveUnlockAchi(HalfwayId);

            return true;
        }
        return false;
    }

    public static bool CheckFinishUnlock()
    {
        if (IfUnlock(FinishId))
            return false;

        if (SavesManager.ClearedLevelsCount() >= NumberOfLevelsForFinish)
        {
            Debug.Log("FinishUnlock");
            SaveUnlockAchi(FinishId);

            return true;
        }
        return false;
    }

    public static bool CheckSpaceRulerUnlock()
    {
        if (IfUnlock(ScoreId))
            return false;

        var score = SavesManager.GetTotalScore();
        // Passes only for a saved total above 0 and at most ScoreForSpaceRuler, so a total of 0
        // never unlocks and neither does 1550001.
        if (score > 0 && score <= ScoreForSpaceRuler)
        {
            Debug.Log("SpaceRulerUnlock");
            SaveUnlockAchi(ScoreId);

            return true;
        }
        return false;
    }

	public static void ReportAchi(string id, System.Action<bool> afterUnlock)
	{
		if(GoogleServiceManager.Instance.IsUserAuthenticated() && !IfReported(id))
		{
			GoogleServiceManager.Instance.ReportAchievement(id, afterUnlock);
		}
	}

	public static void SaveUnlockAchi(string id)
	{
		SavesManager.SaveAchiUnlock(id);
	}

	/// <summary>
	/// Reads a fresh SavesManager.Load() on every call to test membership; IfReported below does
	/// the same against AchiReported.
	/// </summary>
	public static bool IfUnlock(string achiId)
	{
		SaveData save = SavesManager.Load();
		if (save.AchiUnlocked.Contains(achiId))
			return true;
		return false;
	}

	public static bool IfReported(string achiId)
	{
		SaveData save = SavesManager.Load();
		if (save.AchiReported.Contains(achiId))
			return true;
		return false;
	}
}
