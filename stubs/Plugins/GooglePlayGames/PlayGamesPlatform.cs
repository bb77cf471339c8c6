// Stand-in for the games sign-in plugin's platform: prints the leaderboard it would open.
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public void ShowLeaderboardUI(string leaderboardId)
        {
            Debug.Log($"Leaderboard: {leaderboardId}");
        }
    }
}
