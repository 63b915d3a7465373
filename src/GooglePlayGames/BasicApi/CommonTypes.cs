/*
 * Shared enums for choosing a data source and shaping leaderboard queries, plus a delegate
 * signature for a received multiplayer invitation.
 */
namespace GooglePlayGames.BasicApi
{
    public enum DataSource
    {
        /// <summary>
        /// Lets a fetch use cached data or insist on a network read.
        /// </summary>
        ReadCacheOrNetwork,
        ReadNetworkOnly,
    }

    public enum LeaderboardCollection
    {
        Public = 1,
        Social = 2,
    }

    public enum LeaderboardStart
    {
        TopScores = 1,
        PlayerCentered = 2,
    }

    public enum LeaderboardTimeSpan
    {
        Daily = 1,
        Weekly = 2,
        AllTime = 3,
    }

    public delegate void InvitationReceivedDelegate(
         GooglePlayGames.BasicApi.Multiplayer.Invitation invitation, bool shouldAutoAccept);
}
