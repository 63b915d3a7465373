/*
 * Internal contract for account email, access token, a callback-delivered ID token and a rationale
 * string.
 */
namespace GooglePlayGames
{
    using System;

    internal interface TokenClient
    {
        string GetEmail();

        string GetAccessToken();

        void GetIdToken(string serverClientId, Action<string> idTokenCallback);

        void SetRationale(string rationale);
    }
}
