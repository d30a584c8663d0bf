/*
 * Activates the Google Play Games platform as Unity's Social backend and, on Start, signs the user
 * in if they are not already authenticated. After sign-in it re-reports each milestone achievement
 * whose level key already exists in PlayerPrefs, so progress made while signed out reaches the
 * service. Two public methods open the native achievements and leaderboard screens.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.SocialPlatforms.Impl;
using GooglePlayGames;

public class LeaderBoard : MonoBehaviour
{
    // Levels count:
    const int levelsCount = 40;

    // Start method:
    void Start()
    {
        // Android SDK autorisation:
        PlayGamesPlatform.Activate();
        if (!Social.localUser.authenticated) {
            Social.localUser.Authenticate(delegate (bool authenticated) {
                // Either the callback result or the user's state counts as success here, while the
                // log below runs when either one is false. Both branches can therefore run in one
                // callback.
                if (authenticated || Social.localUser.authenticated) {
                    CheckAchievements("Level_5", "ACHIEVEMENT_LEVEL_5_ID");
                    CheckAchievements("Level_10", "ACHIEVEMENT_LEVEL_10_ID");
                    CheckAchievements("Level_20", "ACHIEVEMENT_LEVEL_20_ID");
                    CheckAchievements("Level_30", "ACHIEVEMENT_LEVEL_30_ID");
                    CheckAchievements("Level_40", "ACHIEVEMENT_LEVEL_40_ID");
                }
                if(!authenticated || !Social.localUser.authenticated) {
                    Debug.Log("Not Authenticated");
                }
            });
        }
    }

    // OpenAchievementsUI method:
    public void OpenAchievementsUI()
    {
        Social.ShowAchievementsUI();
    }

    // OpenLeaderBoardScore method:
    public void OpenLeaderBoard()
    {
        Social.ShowLeaderboardUI();
    }

    // CheckAchievements method:
    void CheckAchievements(string level, string id) {
        // Only the key's existence matters, not the crystal count stored under it.
        if(PlayerPrefs.HasKey(level)) {
            Social.ReportProgress(id, 100.0, delegate (bool sucsess) {
                if (sucsess) {
                    Debug.Log("YES");
                }
                else {
                    Debug.Log("NO");
                }
            });
        }
    }
}
