/*
 * Wraps the Facebook SDK for feed sharing and analytics events. OnEnable starts SDK
 * initialisation, and app activation follows once it completes. Share stores the text and either
 * posts at once or logs in first and posts from the login callback. Score and game-count
 * milestones are tracked in secure prefs, so each milestone event is logged only when it is first
 * reached.
 */
using Facebook;
using UnityEngine;

public class FacebookManager : MonoBehaviour
{
		private string message = null;

		public string pictureUrl = string.Empty;
		public string shareUrl = string.Empty;
		public string appName = string.Empty;
		public string caption = "Install NOW!";

		public void OnEnable()
		{
				FB.Init(OnInitComplete);
		}

		private void OnInitComplete()
		{
				FB.ActivateApp();
		}

		public void Share( string message)
		{
				// Kept in a field because PostFeed may run later from LoginCallback, where this
				// text becomes the link description.
				this.message = message;
				if (!FB.IsLoggedIn)
				{
						FB.Login(string.Empty, LoginCallback);
				}
				else
				{
						PostFeed();
				}
		}

		public static void LogAppEvent(string appEvent)
		{
				FB.AppEvents.LogEvent(appEvent);
		}

		public void PostHighScoreEvent(int score)
		{
				int iLastFacebookHighScore = SecurePlayerPrefs.GetInt("LastFacebookHighScore", 0, "Selmeto");
				// Only a new best counts, and every threshold between the stored score and the new
				// one is logged: with 4000 stored and a score of 12000, it logs 5000, 7000 and
				// 10000, then stores 12000.
				if( score > iLastFacebookHighScore)
				{
						if( iLastFacebookHighScore < 2000 && score >= 2000)
						{
								FB.AppEvents.LogEvent("High Score 2000");
						}
						if( iLastFacebookHighScore < 5000 && score >= 5000)
						{
								FB.AppEvents.LogEvent("High Score 5000");
						}
						if( iLastFacebookHighScore < 7000 && score >= 7000)
						{
								FB.AppEvents.LogEvent("High Score 7000");
						}
						if( iLastFacebookHighScore < 10000 && score >= 10000)
						{
								FB.AppEvents.LogEvent("High Score 10000");
						}
						if( iLastFacebookHighScore < 15000 && score >= 15000)
						{
								FB.AppEvents.LogEvent("High Score 15000");
						}
						if( iLastFacebookHighScore < 20000 && score >= 20000)
						{
								FB.AppEvents.LogEvent("High Score 20000");
						}
						if( iLastFacebookHighScore < 30000 && score >= 30000)
						{
								FB.AppEvents.LogEvent("High Score 30000");
						}
						if( iLastFacebookHighScore < 50000 && score >= 50000)
						{
								FB.AppEvents.LogEvent("High Score 50000");
						}
						if( iLastFacebookHighScore < 100000 && score >= 100000)
						{
								FB.AppEvents.LogEvent("High Score 100000");
						}

						SecurePlayerPrefs.SetInt("LastFacebookHighScore", score, "Selmeto");
				}
		}

		public void PostGameCounterEvents()
		{
				int iGamesCounter = SecurePlayerPrefs.GetInt("FacebookGameCounter", 0, "Selmeto");
				// The count grows on every call, so each listed milestone matches exactly once as
				// the counter passes it.
				iGamesCounter++;

				if( iGamesCounter == 5 ||
				    iGamesCounter == 10 ||
				    iGamesCounter == 15 ||
				    iGamesCounter == 20 ||
				    iGamesCounter == 50 ||
				    iGamesCounter == 75 ||
				    iGamesCounter == 100 ||
				    iGamesCounter == 150 ||
				    iGamesCounter == 200 ||
				    iGamesCounter == 250 ||
				    iGamesCounter == 300 ||
				    iGamesCounter == 400 ||
				    iGamesCounter == 500 ||
				    iGamesCounter == 1000 )
				{
						FB.AppEvents.LogEvent("Games Played: " + iGamesCounter.ToString());
			   }

				SecurePlayerPrefs.SetInt("FacebookGameCounter", iGamesCounter, "Selmeto");
		}


		private void LoginCallback(FBResult result)
		{
				// The login result is not inspected; posting depends only on whether the SDK now
				// reports a login.
				if (FB.IsLoggedIn)
				{
						PostFeed();
				}
		}

		private void PostFeed()
		{
				FB.Feed(toId:string.Empty, link:shareUrl, linkName:appName, linkCaption:caption, linkDescription:message, picture:pictureUrl);
		}
}
