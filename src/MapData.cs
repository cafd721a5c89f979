/*
 * One level result: time, modifications, name and best reported score, as a serializable value
 * type.
 */
using System;

[Serializable]
public struct MapData
{
	public float time;
	public int modifications;
	public string name;
	public float bestReportedScore;
}
