/*
 * Connects to Google Play Games for sign-in and leaderboard scores. Start activates the platform
 * and authenticates on the first launch or when an earlier sign-in succeeded. After a successful
 * sign-in, a stored high score is resubmitted if the last submission failed or no outcome is
 * recorded. Every submission result updates FailedToPostHighScore, so a failed post is retried on
 * the next launch.
 */
using GooglePlayGames;
using QUADETRA.QUADETRAExtendedPlayerPrefs;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GameServiceManager : MonoBehaviour
{
		public string googlePlayGamesLeaderBoardID = "YOUR_GOOGLE_PLAY_LEADERBOARD_ID";
		public string gameCenterLeaderBoardID = "YOUR_GAME_CENTER_LEADERBOARD_ID";

		private void Start()
		{
				PlayGamesPlatform.Activate();

				// Example: on a first launch where sign-in is declined, FirstLaunch becomes 1 but
				// DidLoginToPlay stays 0, so later launches skip authentication.
				if( SecurePlayerPrefs.GetInt("FirstLaunch", 0, "Selmeto") == 0 || SecurePlayerPrefs.GetInt("DidLoginToPlay", 0, "Selmeto") > 0)
				{
						SecurePlayerPrefs.SetInt("OutFromAppForActions", 1, "SECURE_PREFS_KEY");
						SecurePlayerPrefs.SetInt("FirstLaunch", 1, "Selmeto");
						Social.localUser.Authenticate( success =>
					    {
	                        if (success)
	                        {
	                            SecurePlayerPrefs.SetInt("DidLoginToPlay", 1, "Selmeto");

	                            // FailedToPostHighScore defaults to 1, so a score with no recorded
	                            // outcome is treated as not yet posted.
	                            if(ExtendedPlayerPrefs.GetInt("HighScore", 0) > 0 && SecurePlayerPrefs.GetInt("FailedToPostHighScore", 1, "Selmeto") == 1)
	                            {
	                                Social.ReportScore(ExtendedPlayerPrefs.GetInt("HighScore", 0), googlePlayGamesLeaderBoardID, reported =>
	                                {
                                        if (!reported)
                                        {
                                            SecurePlayerPrefs.SetInt("FailedToPostHighScore", 1, "Selmeto");
                                        }
                                        else
                                        {
                                            SecurePlayerPrefs.SetInt("FailedToPostHighScore", 0, "Selmeto");
                                        }
	                                });
	                            }
	                        }
					    });
				}
		}

		public void PostHighScore(int score)
		{
				// Zero or negative scores are not sent and leave the failure flag unchanged.
				if(score > 0)
				{
            		Social.ReportScore(score, googlePlayGamesLeaderBoardID, reported =>
            		{
                        if (!reported)
                        {
                            SecurePlayerPrefs.SetInt("FailedToPostHighScore", 1, "Selmeto");
                        }
                        else
                        {
                            SecurePlayerPrefs.SetInt("FailedToPostHighScore", 0, "Selmeto");
                        }
            		});
				}
		}
}
