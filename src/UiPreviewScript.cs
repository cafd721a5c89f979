/*
 * Runs the preview screen for one round, identified by the static RoundName. Awake picks the
 * preview sprite, the best score and the title from the part of RoundName after the dot. The
 * Google Play section shows a leaderboard when the user is signed in and a sign-in button
 * otherwise. When signed in, it posts the local score if that score is better than the one already
 * reported. During sign-in a message panel replaces the Google section and the start/return
 * buttons until AfterAuthentication.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GooglePlayGames;

using System.Collections.Generic;

public class UiPreviewScript : MonoBehaviour {

    /// <summary>
    /// Static, so it keeps its value across scene loads. Awake expects the form "x.y" with a
    /// numeric y.
    /// </summary>
    public static string RoundName;

    private int _roundScore;

    public Text bestScoreText;

    public Text messageText;

    public GameObject goBackSection;
    public GameObject signInBtn;
    public GameObject infoSection;
    public GameObject googlePlaySection;
    public GameObject okBtn;

    public GameObject LoadingCanvas;

    public GameObject internetConnectionSection;

    public Text internetConnectionText;

    public Text roundNameText;

    public GameObject canvasElements;

    public GameObject waitingText;

    public GameObject ReturnBtn;
    public GameObject StartBtn;

    public List<Sprite> imagesPreview;

    public Image previewImage;

    /// <summary>
    /// Gates score posting in CheckGooglePlaySection.
    /// </summary>
    private bool showPostScore = true;

    void Awake()
    {
        if (string.IsNullOrEmpty(RoundName))
        {
            RoundName = "1.1";
        }

        // The number after the dot is one-based. "1.3" gives "3", which becomes index 2. A
        // non-numeric suffix makes int.Parse throw, and a number above the list count goes out of
        // range.
        previewImage.sprite = imagesPreview[int.Parse(Utils.After(RoundName, ".")) - 1];
        _roundScore = SavesManager.GetLevelScore(RoundName);
        
        // The label's existing text is used as a format template, with the round number put into
        // its {0} slot.
        roundNameText.text = string.Format(roundNameText.text, Utils.After(RoundName, "."));
        // A score of -1 means nothing is saved for this round.
        if (_roundScore == -1)
        {
            bestScoreText.text = "-";
        }
        else
        {
            bestScoreText.text = _roundScore.ToString();
        }
        

        infoSection.SetActive(false);

        StartReturnBtnsSetActive(true);

        if(!Constants.DebugMode)
            Utils.HideOnPcGameobjects(null, null);
    }

    void Start()
    {
        AdsScript.ShowBanner();
    }

    void AfterInternetCheck(bool success)
    {
        if (success)
        {
            CheckGooglePlaySection();

            internetConnectionSection.SetActive(false);
        }
        else
        {
            internetConnectionText.text = "No internet connention";
        }
    }

    void CheckGooglePlaySection()
    {
        if (GoogleServiceManager.Instance.IsUserAuthenticated())
        {
            signInBtn.SetActive(false);

            googlePlaySection.SetActive(true);

            if (showPostScore)
            {
                // Posts only a real score (not -1) that beats the reported one, and only for
                // rounds that map to a leaderboard id.
                if (SavesManager.IfBetterScoreThanReported(_roundScore, RoundName) && _roundScore != -1)
                {
                    string leaderboardId;
                    if (Constants.RoundNameForLeaderboard.TryGetValue(RoundName, out leaderboardId))
                    {
                        GoogleServiceManager.Instance.PostScore(_roundScore, leaderboardId, RoundName);
                    }
                }
            }
            


        }
        else
        {
            googlePlaySection.SetActive(false);

            signInBtn.SetActive(true);
        }
    }

    public void GoBtnClicked()
    {
        AdsScript.HideBanner();

        MenuAudioSource.Instance.StartCoroutineBeforeAfterBtnClick(
            () =>
            {
                LoadingCanvas.SetActive(true);
            },
            () =>
            {
                LevelManagement.LoadLevelByName(RoundName);
            }
        );
    }

    public void ReturnBtnClicked()
    {
        MenuAudioSource.Instance.StartCoroutineBeforeAfterBtnClick(
            () =>
            {
                canvasElements.SetActive(false);
                waitingText.SetActive(true);
            },
            () =>
            {
                LevelManagement.LoadLevelsScene();
            }
        );
    }

    public void OkBtnClicked()
    {
        MenuAudioSource.Instance.PlayButtonClicked();

        HideMessagePanel();
    }

    public void GooglePlayBtnClicked()
    {
        MenuAudioSource.Instance.PlayButtonClicked();

        ShowMessagePanel("Signing in...\nPlease wait");
        // The OK button is hidden and start/return are disabled while signing in, so the panel
        // stays until AfterAuthentication.
        okBtn.SetActive(false);

        StartReturnBtnsSetActive(false);

        GoogleServiceManager.Instance.Authenticate(AfterAuthentication);
    }

    void StartReturnBtnsSetActive(bool active)
    {
        ReturnBtn.SetActive(active);
        StartBtn.SetActive(active);
    }

    public void ShowLeaderboardBtnClicked()
    {
        MenuAudioSource.Instance.PlayButtonClicked();

        string leaderboardId;
        if (Constants.RoundNameForLeaderboard.TryGetValue(RoundName, out leaderboardId))
        {
            ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI(leaderboardId); 
        }
    }

    public void AfterAuthentication(bool success)
    {
        string text = "";

        if (success)
        {
            text = "Successfully sign in";
        }
        else
        {
            text = "Sign in failed";
        }

        // On success, hiding the panel re-runs CheckGooglePlaySection, which may post the score.
        // On failure the buttons return and OK dismisses the error.
        if (success)
        {
            HideMessagePanel();

            CheckGooglePlaySection();
        }
        else
        {
            StartReturnBtnsSetActive(true);

            ShowMessagePanel(text, true);
        }
    }

    /// <summary>
    /// Only switches the OK button on. Callers that need it hidden, such as GooglePlayBtnClicked,
    /// turn it off themselves.
    /// </summary>
    void ShowMessagePanel(string text, bool showOkButton = false)
    {
        googlePlaySection.SetActive(false);
        signInBtn.SetActive(false);

        infoSection.SetActive(true);

        messageText.text = text;
        if (showOkButton)
        {
            okBtn.SetActive(true);
        }
    }

    /// <summary>
    /// CheckGooglePlaySection decides whether the Google section or the sign-in button comes back.
    /// </summary>
    void HideMessagePanel()
    {
        CheckGooglePlaySection();

        infoSection.SetActive(false);
        StartReturnBtnsSetActive(true);
    }

}
