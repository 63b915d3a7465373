/*
 * Internal factory contract for a platform configuration and a token client, optionally reset.
 */
using GooglePlayGames;

namespace GooglePlayGames
{
    internal interface IClientImpl
    {
        GooglePlayGames.Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration();

        TokenClient CreateTokenClient(bool reset);
    }
}
