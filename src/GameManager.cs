/*
 * Adds collected crystals to totals stored in PlayerPrefs and, when the social user is signed in,
 * reports achievements and the total score. Awake publishes the instance through the static
 * property, so callers reach whichever instance woke last.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class GameManager : MonoBehaviour
{
    // Instance of this class:
    public static GameManager Instance {
        get;
        set;
    }

    // Awake method:
    void Awake()
    {
        // Change instance:
        Instance = this;
    }

    // AccurualCrystals method:
    public void AccurualCrystals(int crystalCount, string LevelName) {

        // Accurual crystals and scores:
        PlayerPrefs.SetInt("Crystal", PlayerPrefs.GetInt("Crystal") + crystalCount);
        // Each crystal is worth 100 points, so collecting 3 adds 3 to Crystal and 300 to Score.
        PlayerPrefs.SetInt("Score", PlayerPrefs.GetInt("Score") + crystalCount * 100);
        // Stores the running crystal count for each level. Writing the key, even with zero
        // crystals, makes PlayerPrefs.HasKey true for it, and LeaderBoard and LevelsManager both
        // test that.
        PlayerPrefs.SetInt(LevelName, PlayerPrefs.GetInt(LevelName) + crystalCount);
        
        // If sucsessfull autorisate in GooglePlay:
        if(Social.localUser.authenticated) {
            // Only these five level names earn an achievement. Any other name goes straight to the
            // score report.
            switch (LevelName) {
                case "Level_5":
                    ReportAchievements("ACHIEVEMENT_LEVEL_5_ID");
                    break;
                case "Level_10":
                    ReportAchievements("ACHIEVEMENT_LEVEL_10_ID");
                    break;
                case "Level_20":
                    ReportAchievements("ACHIEVEMENT_LEVEL_20_ID");
                    break;
                case "Level_30":
                    ReportAchievements("ACHIEVEMENT_LEVEL_30_ID");
                    break;
                case "Level_40":
                    ReportAchievements("ACHIEVEMENT_LEVEL_40_ID");
                    break;
            }
            // The cumulative Score is sent on every authenticated call, and the callback only logs
            // the result.
            Social.ReportScore(PlayerPrefs.GetInt("Score"), "LEADERBOARD_SCORE_ID", delegate(bool sucsess) {
                if (sucsess) {
                    Debug.Log("YES");
                }
                else {
                    Debug.Log("NO");
                }
            });
       }
    }

    // ReportAchievements method:
    void ReportAchievements(string id) {
        // Progress 100.0 reports the achievement as fully completed.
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
