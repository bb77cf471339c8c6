/*
 * Reports the player's total stars and opens the leaderboard, signing the user in first if needed;
 * if sign-in fails, nothing is shown.
 */
using UnityEngine;

public class Leaderboard : ManualSingleton<Leaderboard> {
    public void Open() {
        if (!Social.localUser.authenticated) {
            Social.localUser.Authenticate(delegate (bool success) {
                if (success) {
                    // The report result is ignored, and the UI opens right after.
                    Social.ReportScore(StarControl.Instance.GetTotalStars(), "LEADERBOARD_ID_PLACEHOLDER", delegate {
                    });
                    GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_PLACEHOLDER");
                }
            });
        } else {
            Social.ReportScore(StarControl.Instance.GetTotalStars(), "LEADERBOARD_ID_PLACEHOLDER", delegate {
            });
            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_PLACEHOLDER");
        }
    }
}
