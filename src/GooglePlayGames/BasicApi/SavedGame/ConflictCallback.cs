/*
 * Receives a save conflict's resolver plus metadata and bytes for both competing saves.
 */
namespace GooglePlayGames.BasicApi.SavedGame
{


	public delegate void ConflictCallback(IConflictResolver resolver, ISavedGameMetadata original,
		byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData);
}
