/*
 * Lazily created singleton that wraps Unity's Social API with the Google Play Games platform:
 * activation and sign-in, leaderboard scores, achievements and their built-in screens. Score and
 * achievement reports are saved locally through SavesManager only when the report callback says it
 * succeeded, and the optional callback is then told the result. A connectivity coroutine and a set
 * of debug handlers write to testText. The caller must assign testText first, because this plain
 * class is not a component and gets no inspector wiring or Unity lifecycle calls.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine.UI;


public class GoogleServiceManager
{
	private static GoogleServiceManager _instance;
	private bool mWaitingForAuth = false;
	public Text testText;

    /// <summary>
    /// Created on first access and kept for the rest of the run.
    /// </summary>
    public static GoogleServiceManager Instance
	{
		get
		{
			if (_instance == null)
			{
                _instance = new GoogleServiceManager();
			}
			return _instance;
		}
	}

    void Awake()
	{
	}

	/// <summary>
	/// Social.Active must already be the Play Games platform, otherwise the cast throws.
	/// </summary>
	public void LogOut()
	{
        ((PlayGamesPlatform)Social.Active).SignOut();
	}

    /// <summary>
    /// Activates the platform when the local user id reads "0", then starts sign-in only if nobody
    /// is signed in. When a user is already authenticated, afterAuthenticate is called with true.
    /// </summary>
    public void Authenticate(Action<bool> afterAuthenticate)
    {

        // checking if player is already logged in GooglePlay
        if (!IfGooglePlayPlatformActive())
        {
            PlayGamesPlatform.Activate();
        }

        // check if user is authenticated
        if (!IsUserAuthenticated())
        {
            Social.localUser.Authenticate((bool success) =>
            {
                afterAuthenticate(success);
            });
        }
        else
        {
            afterAuthenticate(true);
        }

     }


    public bool IsUserAuthenticated()
    {
        return Social.localUser.authenticated;
    }

    /// <summary>
    /// Returns false only when the local user id is exactly "0".
    /// </summary>
    public bool IfGooglePlayPlatformActive()
    {
        if (Social.localUser.id == "0")
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Shows only the name of the reachability state, which reflects the network type rather than
    /// whether a server answers.
    /// </summary>
    public void CheckInternetAvailable()
    {
        testText.text = Application.internetReachability.ToString();
    }

    /// <summary>
    /// This is a coroutine, so a MonoBehaviour must run it. The callback gets false on any request
    /// error; otherwise it gets true only if the first 80 characters of the page (or the whole
    /// page, if shorter) contain the marker text.
    /// </summary>
    public IEnumerator checkInternetConnection(Action<bool> action)
    {
        WWW www = new WWW("http://google.com");
        yield return www;
        if (www.error != null)
        {
            action(false);
        }
        else
        {
            string textToCheck = www.text.Substring(0, Math.Min(80, www.text.Length));
            bool success = textToCheck.Contains("schema.org/WebPage");
            action(success);
        }
    }

    
    /// <summary>
    /// The local best score for levelName is updated only after the service confirms the report.
    /// afterPost may be null.
    /// </summary>
    public void PostScore(int score, string leaderBoardId, string levelName, Action <bool> afterPost = null)
    {
        Social.ReportScore(score, leaderBoardId, (bool success) =>
        {
            if (success)
            {
                SavesManager.UpdateBestReportedScore(score, levelName);
            }

            if(afterPost != null)
            {
                afterPost(success);
            }
        });
    }

    /// <summary>
    /// Same flow as PostScore, but a confirmed score updates the saved best total.
    /// </summary>
    public void PostGlobalScore(int score, string leaderBoardId, Action<bool> afterPost)
    {
        Social.ReportScore(score, leaderBoardId, (bool success) =>
        {
            if (success)
            {
                SavesManager.UpdateBestReportedTotalScore(score);
            }

            if(afterPost != null)
            {
                afterPost(success);
            }
        });
    }

    public void ReportAchievement(string id, Action<bool> afterReport)
    {
        // Passing 100 reports full progress, which unlocks the achievement in one report. Success
        // is saved per id.
        Social.ReportProgress(id, 100.0f, (bool success) =>
        {
            if (success)
            {
                SavesManager.SaveAchiReported(id);
            }

            if (afterReport != null)
            {
                afterReport(success);
            }
        });
    }

    /// <summary>
    /// Opens the Play Games screen for one board, whereas ShowAllLeaderboards uses the generic
    /// Social screen that lists every board.
    /// </summary>
    public void ShowLeaderboard(string id)
    {
        PlayGamesPlatform.Instance.ShowLeaderboardUI(id);
    }

    public void ShowAllLeaderboards()
    {
        Social.ShowLeaderboardUI();
    }

    public void ShowAchievements()
    {
        Social.ShowAchievementsUI();
    }

#region Debug Google Play connection

        // Methods for debug on the phone:

    public void LogOutFromGooglePlay()
    {
        testText.text = "Log out";
        ((PlayGamesPlatform)Social.Active).SignOut();
    }

    public void ActivateButtonClicked()
    {
        testText.text = "Activate button clicked";
        PlayGamesPlatform.Activate();
    }

    public void GoBackClicked()
    {
        LevelManagement.LoadLevelsScene();
    }

    public void IsUserAuthenticatedDebugByLocalUserId()
    {
        if (Social.localUser.id == "0")
        {
            testText.text = "Not authenticated local user";
        }
        else
        {
            testText.text = "Authenticated local user";
        }
    }

    public void IsUserAuthenticatedDebug()
    {
        testText.text = IsUserAuthenticated() ? "Authenticated" : "Not authenticated";
    }

    /// <summary>
    /// The last line sets the label right after sign-in is requested, so the callback's result text
    /// is visible only if the callback runs after that line.
    /// </summary>
    public void Authenticate()
    {
        if (!IsUserAuthenticated())
        {
            testText.text = "Before Authenticate()";
            mWaitingForAuth = true;
            Social.localUser.Authenticate((bool success) =>
            {
                mWaitingForAuth = false;
                Debug.Log((success) ? "sukces" : "porażka");
                testText.text = (success) ? "Authenticate sukces" : "Authenticate porażka";
            });
        }
        else
        {
            testText.text = "Authenticated local user";
        }
        testText.text = "After Authenticate()";
    }

    /// <summary>
    /// Loads the scene by name, so the scene must be included in the build.
    /// </summary>
    public void OpenTestScene()
    {
        Application.LoadLevel("GooglePlayTestScene");
    }

    public void ShowLeaderboardTest()
    {
        PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_PLACEHOLDER");
    }

#endregion
}
