/*
 * Shows the leaderboard screen and reports a record score, discarding whether the report
 * succeeded.
 */
using UnityEngine;

namespace ALVIMEX.BounceIsland
{
	public class AchievementService
	{
		public void OpenLeaderboard()
		{
			Social.ShowLeaderboardUI ();
		}

		public void ReportRecord(int record)
		{
			Social.ReportScore (record, GooglePlay.leaderboard_best_score, success => { });
		}
	}
}
