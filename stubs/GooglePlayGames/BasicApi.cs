// Stand-in for the Google Play Games plugin's multiplayer and saved-game types that the game's own
// delegate files (src/GooglePlayGames) name. Nothing in the game uses them beyond the names, so they
// are empty. Written for this project from the game's calls.
namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation
    {
    }

    public class TurnBasedMatch
    {
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public interface ISavedGameMetadata
    {
    }
}
