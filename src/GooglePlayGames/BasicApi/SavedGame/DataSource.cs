/*
 * Whether a saved-game read may use the cache or must go to the network.
 */
namespace GooglePlayGames.BasicApi.SavedGame
{

	public enum DataSource
	{
		ReadCacheOrNetwork,
		ReadNetworkOnly
	}
}
