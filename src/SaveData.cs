/*
 * Serializable container for saved progress: rotation count, best reported score, total play time,
 * per-map data, and the names of unlocked and reported achievements.
 */
using UnityEngine;

using System.Collections.Generic;

[System.Serializable]
public class SaveData {
    
    public int TotalRotationCount;
    public int BestOverallScoreReported;
    public float TotalTimeInGame;
    public List<MapData> MapDataList = new List<MapData>();
    public List<string> AchiUnlocked = new List<string>();
    public List<string> AchiReported = new List<string>();
}
