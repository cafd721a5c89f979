/*
 * Settles a save conflict by choosing the metadata to keep.
 */
namespace GooglePlayGames.BasicApi.SavedGame
{


	public interface IConflictResolver
	{
		void ChooseMetadata(ISavedGameMetadata chosenMetadata);
	}
}
