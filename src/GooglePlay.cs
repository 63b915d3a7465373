/*
 * Holds the string identifiers for the game's achievements and best-score leaderboard as named
 * constants, so code can refer to them by name.
 */
using UnityEngine;

public static class GooglePlay
{

    public const string achievement_treasure_hunter = "ACHIEVEMENT_TREASURE_HUNTER_ID";
    public const string achievement_untouchable = "ACHIEVEMENT_UNTOUCHABLE_ID";
    public const string achievement_survivor = "ACHIEVEMENT_SURVIVOR_ID";
    public const string achievement_rookie = "ACHIEVEMENT_ROOKIE_ID";
    public const string leaderboard_best_score = "LEADERBOARD_BEST_SCORE_ID";
    public const string achievement_completionist = "ACHIEVEMENT_COMPLETIONIST_ID";

}
