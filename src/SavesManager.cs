/*
 * Keeps the player's progress (per-level results, reported scores, achievement ids and running
 * totals) as one SaveData object, serialized to XML in a single PlayerPrefs string. Load reads and
 * deserializes it once, then hands back the cached instance. Every update method changes that
 * shared instance and calls Save, which rewrites the whole XML string. DeleteFile clears the
 * cache, so the next Load has to start over.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Text;
using System.Collections.Generic;
using System.Linq;

public class SavesManager
{
    /// <summary>
    /// Shared instance returned by every Load after the first; null means not loaded yet, or wiped
    /// by DeleteFile.
    /// </summary>
    public static SaveData SaveDataCache = null;


    public static SaveData CreateFile()
    {
        var saveData = new SaveData();
        return saveData;
    }

    public static void Save(SaveData saveData)
    {
        // Rewrites the whole record each time; there is no partial update of single fields.
        var saveDataString = Utils.ToXML(saveData);
        PlayerPrefs.SetString("androidSteppers",saveDataString);
    }

    public static SaveData Load()
    {
        // A cache hit skips PlayerPrefs entirely, so a stored string changed after the first Load
        // is not seen until the cache is cleared.
        if (SaveDataCache != null) return SaveDataCache;
	    var saveData = PlayerPrefs.GetString("androidSteppers");
	    SaveData data;
	    // No stored string, as on a first run or after DeleteFile, gives a fresh empty SaveData
	    // rather than an error.
	    if (string.IsNullOrEmpty(saveData))
	    {
	        data = CreateFile();
	    }
	    else
	    {
	        data = Utils.LoadFromXMLString(saveData);
	    }
	    SaveDataCache = data;
	    return data;

	}

	/// <summary>
	/// Removes the matching entry, sets its reported score and appends it again, so the updated
	/// level moves to the end of the list.
	/// </summary>
	public static void UpdateBestReportedScore(int updatedScore, String levelName)
	{
		var saveData = Load();
		var level = saveData.MapDataList.Where(x => x.name == levelName).FirstOrDefault();
		saveData.MapDataList.Remove(level);
		level.bestReportedScore = updatedScore;
		saveData.MapDataList.Add(level);
		Save(saveData);
	}

	public static void UpdateBestReportedTotalScore(int updatedScore)
	{
		var saveData = Load();
		saveData.BestOverallScoreReported = updatedScore;
		Save(saveData);
	}

	public static bool IfBetterScoreThanReported(int bestScore, string levelName)
	{
		var saveData = Load();
		var level = saveData.MapDataList.Where(x => x.name == levelName).FirstOrDefault();
		// Lower scores count as better: returns true when the stored reported score is higher,
		// e.g. reported 120 against best 100, or when 0 shows nothing has been reported yet.
		if (level.bestReportedScore > bestScore || level.bestReportedScore == 0) return true;
		return false;

	}
	public static bool IfBetterTotalScoreThanReported(int totalScore)
	{
		var saveData = Load();
		// Same rule as the per-level check, with 0 again meaning no total reported yet.
		if (saveData.BestOverallScoreReported > totalScore || saveData.BestOverallScoreReported == 0) return true;
		return false;

	}

    /// <summary>
    /// Stores a finished level if it is new or beats the stored result, sets LevelManagement's
    /// current best to the lower of the two scores, and returns the entry stored before.
    /// </summary>
    public static MapData UpdateAndGetMapData(MapData finishedMapData)
    {
        var saveData = Load();
        int finishedDataScore = Utils.CalculateScore(finishedMapData.modifications, finishedMapData.time);
        var mapDatasList = saveData.MapDataList;

        var oldMapData = mapDatasList.Where(x => x.name == finishedMapData.name).FirstOrDefault();

        // A level not yet stored is recognised by a null name on the FirstOrDefault result, and
        // that entry with a null name is what gets returned.
        if (oldMapData.name == null)
        {
            Debug.Log("Dane nie istnieja");
            saveData.MapDataList.Add(finishedMapData);
            Save(saveData);
            LevelManagement.Instance.CurrentLevelBestScore = finishedDataScore;
			return oldMapData;
        }

        int oldMapDataScore = Utils.CalculateScore(oldMapData.modifications, oldMapData.time);
        // Ties keep the old record: stored 50 against finished 50 leaves the list unchanged and
        // reports 50.
        if (oldMapDataScore > finishedDataScore)
        {
            Debug.Log("Lepszy wynik");
            saveData.MapDataList.Remove(oldMapData);
            saveData.MapDataList.Add(finishedMapData);
            LevelManagement.Instance.CurrentLevelBestScore = finishedDataScore;
            Save(saveData);
        }
        else
        {
            LevelManagement.Instance.CurrentLevelBestScore = oldMapDataScore;
        }

        return oldMapData;
    }

	public static int ClearedLevelsCount()
	{
		return Load().MapDataList.Count;
	}
	public static int GetLevelScore(string levelName)
	{
		var saveData = Load();
		var mapData = saveData.MapDataList.Where(x => x.name == levelName).FirstOrDefault();
		// -1 marks a level with no stored result.
		if (mapData.name == null) return -1;

		 
		return Utils.CalculateScore(mapData.modifications, mapData.time);

	}

	/// <summary>
	/// True when the new result scores lower, which counts as better.
	/// </summary>
	public static bool CheckIfBetterResults(MapData oldResult, MapData newResult)
	{
		if (Utils.CalculateScore(oldResult.modifications, oldResult.time) >
			Utils.CalculateScore(newResult.modifications, newResult.time)) return true;
		return false;
	}

	public static void SaveAchiUnlock(string id)
	{
		var saveData = Load();
		// A duplicate id is ignored and nothing is saved.
		if (saveData.AchiUnlocked.Contains(id)) return;
		saveData.AchiUnlocked.Add(id);
        Save(saveData);
	}

	public static void SaveAchiReported(string id)
	{
		var saveData = Load();
		if (saveData.AchiReported.Contains(id)) return;
		saveData.AchiReported.Add(id);
		Save(saveData);
	}

	public static int GetTotalScore()
	{
		var saveData = Load();
		// Example: 10 scenes with 2 non-level scenes means all 8 levels need stored results before
		// a total is given; otherwise -1.
		int levelsCount = Application.levelCount - LevelManagement.NumberOfNonLevelScenes;
		if (ClearedLevelsCount() != levelsCount) return -1;
		try
		{
			int sum = 0;
			foreach (var mapData in saveData.MapDataList)
			{
				// checked turns a sum past int.MaxValue into an OverflowException, which is caught
				// below and clamped to int.MaxValue.
				sum = checked(sum + Utils.CalculateScore(mapData.modifications, mapData.time));
			}
			return sum;
		}
		catch (OverflowException)
		{
			return int.MaxValue;
		}
	}
	public static int GetTotalModifications()
	{
		var saveData = Load();
		return saveData.TotalRotationCount;
	}
	public static float GetTotalTime()
	{
		var saveData = Load();
		return saveData.TotalTimeInGame;
	}

	public static void AddToTotalRotation(int rotation)
	{
		var saveData = Load();
		saveData.TotalRotationCount += rotation;
		Save(saveData);
	}
	public static void AddToTotalTime(float time)
	{
		var saveData = Load();
		saveData.TotalTimeInGame += time;
		Save(saveData);
	}

    public static void DeleteFile()
    {
        // Wipes every PlayerPrefs key, not only the save string; nulling the cache makes the next
        // Load build a fresh SaveData.
        PlayerPrefs.DeleteAll();
        SaveDataCache = null;
    }

	public static void ResetAchievementUnlockData()
	{
		var saveData = Load();
		saveData.AchiUnlocked = new List<string>();
		Save(saveData);
	}
	public static void ResetScoreReported()
	{
		var saveData = Load();
		saveData.BestOverallScoreReported = 0;
		// Names are copied to a separate list first so the loop can remove and re-add entries
		// without enumerating the list it changes.
		var maps = saveData.MapDataList.Select(x => x.name).ToList();
		foreach(var item in maps){
			var currentMap = saveData.MapDataList.FirstOrDefault(x => x.name == item);
			saveData.MapDataList.Remove(currentMap);
			currentMap.bestReportedScore = 0;
			saveData.MapDataList.Add(currentMap);
		}
		Save(saveData);
	}

	public static void DebugFile()
    {
		var saveData = Load();

		foreach (var mapData in saveData.MapDataList)
		{
			Debug.Log("Round: " + mapData.name +
			" modyfikacje: " + mapData.modifications + " czas:" + mapData.time);
		}
    }
}
