/*
 * Delegate that reports progress for an ID and takes a success callback.
 */
using System;
using GooglePlayGames.Native.Cwrapper;

namespace GooglePlayGames
{
    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
