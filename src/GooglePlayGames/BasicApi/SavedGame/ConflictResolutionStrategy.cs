/*
 * Ways to settle a save conflict: longest playtime, original, or unmerged.
 */
namespace GooglePlayGames.BasicApi.SavedGame
{


	public enum ConflictResolutionStrategy
	{
		UseLongestPlaytime,
		UseOriginal,
		UseUnmerged
	}
}
