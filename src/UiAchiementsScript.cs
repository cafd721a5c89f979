/*
 * Runs the stats and achievements screen. Awake fills in the stats texts, selects the practice
 * achievement and starts CheckUnlockAchi, which runs the unlock checks and whitens the image of
 * each unlocked achievement. Signing in calls Authenticate. On success, CheckReportAchi reports
 * each unlocked, unreported achievement one at a time, waiting on reportingAchi until
 * AfterReportAchievements clears it, and gathers the outcome in allAchiReportedSuccessfully.
 * HideMessagePanel then calls CheckGooglePlaySection, which shows the signed-in section and may
 * post the total score. ShowMessagePanel and HideMessagePanel swap the info section with the
 * sign-in button and the Google Play section.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiAchiementsScript : MonoBehaviour
{
    public Text totalScoreText;
    public Text totalRotationText;
    
    /// <summary>
    /// Stays -1 unless every level is cleared; CheckGooglePlaySection posts nothing while it is -1
    /// or 0.
    /// </summary>
    private int _totalScore;
    
    public Text totalTimeText;
    
    public Image practiceAchiImg;
    public Image halfwayAchiImg;
    public Image rotationAchiImg;
    public Image finishAchiImg;
    public Image scoreAchiImg;
    /// <summary>
    /// The achievement image currently selected, drawn at scaleVector; each click handler puts it
    /// back to scale 1 before switching.
    /// </summary>
    private Image activeImg;

    public Text achiDescriptionText;

    public Text messageText;
    public GameObject returnBtnObj;
    public GameObject signInBtn;
    public GameObject infoSection;
    public GameObject googlePlaySection;
    public GameObject okBtn;
    
    private Vector3 scaleVector = new Vector3(.8f,.8f,.8f);
    
    //only use if the user just reported an achievement in order to know if all the achievements were unlocked successfully
    private bool reportingAchi;
    /// <summary>
    /// Null means nothing was reported in this pass, true means every report so far succeeded, and
    /// false means at least one failed. CheckReportAchi resets it to null when it ends.
    /// </summary>
    private bool? allAchiReportedSuccessfully=null;

    //Internet connection section
    public GameObject internetConnectionSection;
    public Text internetConnectionText;
    //end internet connection section

    public GameObject canvasElements;
    public GameObject waitingText;
    
    
    public GameObject StatsAchiPanel;
    public GameObject GooglePlayPanel;

    private bool googlePlayPanelActive = false;
    public Outline GooglePlayToggleOutlineEffect;

    /// <summary>
    /// The keys must match the ids used by the click handlers, because they index this dictionary
    /// directly and a missing key throws.
    /// </summary>
    private Dictionary<string, string> achiDescription = new Dictionary<string, string>
    {
        {AchievementsManager.PracticeMakesPerfectId,"Listen closely to the tutorial"},
        {AchievementsManager.HalfwayId,"Complete 10 levels"},
        {AchievementsManager.RotationMasterId,"Perform 2000 rotations"},
        {AchievementsManager.FinishId,"Complete all levels"},
        {AchievementsManager.ScoreId,"Have 1 550 000 global score or below"}
    };

    private void Awake()
    {
        StatsAchiPanel.SetActive(true);
        GooglePlayPanel.SetActive(false);
        _totalScore = -1;
        // Must be set before AchiPracticeClickHandler, which rescales activeImg before replacing
        // it.
        activeImg = practiceAchiImg;
        
        // always begin with chiImagesection since its onclick doesn't get called on application start
        AchiPracticeClickHandler(false);
        // reset value
        allAchiReportedSuccessfully = null;
        // With every level cleared the total score is shown; otherwise progress is shown, e.g. 12
        // cleared of 40 gives "COMPLETED\nLEVELS\n12 / 40".
        int unlockedLevels = SavesManager.ClearedLevelsCount();
        int totalLevels = Application.levelCount - LevelManagement.NumberOfNonLevelScenes;
        if (unlockedLevels == totalLevels)
        {
            _totalScore = SavesManager.GetTotalScore();
            totalScoreText.text = "TOTAL\nSCORE\n" + _totalScore;
        }
        else
        {
            totalScoreText.text = "COMPLETED\nLEVELS\n" + unlockedLevels + " / " + totalLevels;
        }
        
        // The text set on the component is used as the format string, so its {0} placeholder
        // receives the value.
        totalRotationText.text = string.Format(totalRotationText.text,SavesManager.GetTotalModifications());
        totalTimeText.text = string.Format(totalTimeText.text, Utils.GetTimeStringFromFloat(SavesManager.GetTotalTime()));
        internetConnectionSection.SetActive(false);
        googlePlaySection.SetActive(false);
        StartCoroutine(CheckUnlockAchi());
        
        if(!Constants.DebugMode)
        {   
            Utils.HideOnPcGameobjects(null,null);
        }
    }

    private void Start()
    {
        AdsScript.ShowBanner();
    }

    /// <summary>
    /// Shows exactly one of the two panels, and the outline marks the toggle while the Google Play
    /// panel is shown.
    /// </summary>
    public void ToggleGooglePlaySection()
    {
        googlePlayPanelActive = !googlePlayPanelActive;
        StatsAchiPanel.SetActive(!googlePlayPanelActive);
        GooglePlayPanel.SetActive(googlePlayPanelActive);
        
        if (googlePlayPanelActive)
        {
            GooglePlayToggleOutlineEffect.enabled = true;
        }
        else
        {
            GooglePlayToggleOutlineEffect.enabled = false;
        }
    }
    

    /// <summary>
    /// Shows the wait message and yields one frame so the panel is drawn before the synchronous
    /// checks run.
    /// </summary>
    private IEnumerator CheckUnlockAchi()
    {
        ShowMessagePanel("Please wait, checking achievements...");
        yield return null;
        Dictionary<string,Image> achiIdsImg = new Dictionary<string, Image>
        {
            {AchievementsManager.PracticeMakesPerfectId,practiceAchiImg},
            {AchievementsManager.HalfwayId,halfwayAchiImg},
            {AchievementsManager.RotationMasterId,rotationAchiImg},
            {AchievementsManager.FinishId,finishAchiImg},
            {AchievementsManager.ScoreId,scoreAchiImg},
        };
        // These run before the colouring loop, so an achievement unlocked by them is coloured in
        // this same pass.
        AchievementsManager.CheckHalwayUnlock();
        AchievementsManager.CheckFinishUnlock();
        AchievementsManager.CheckRotationMasterUnlock();
        AchievementsManager.CheckSpaceRulerUnlock();
        foreach (KeyValuePair<string, Image> entry in achiIdsImg)
        {
            CheckIfAchievementUnlock(entry.Key,entry.Value);
        }
        HideMessagePanel();
    }

    //method that only color the achievement image
    private void CheckIfAchievementUnlock(string idAchi, Image achiImage)
    {
        // Only unlocked images are changed; locked ones keep the colour set on the component.
        if (AchievementsManager.IfUnlock(idAchi))
        {
            Color unlockedColor = new Color();
            unlockedColor.a = 255;
            unlockedColor.b = 255;
            unlockedColor.g = 255;
            unlockedColor.r = 255;
            achiImage.color = unlockedColor;
        }
    }
    
    
    

    /// <summary>
    /// On success, hides the connection section and either reports achievements (signed in) or
    /// refreshes the sign-in state. On failure the section stays and only its text changes.
    /// </summary>
    private void AfterInternetCheck(bool success)
    {
        if (success)
        {
            internetConnectionSection.SetActive(false);
            if (GoogleServiceManager.Instance.IsUserAuthenticated())
            {
                StartCoroutine(CheckReportAchi());
            }
            else
            {
                CheckGooglePlaySection();
            }
        }
        else
        {
            internetConnectionText.text = "No internet connention";

        }
    }
    /// <summary>
    /// Reports sequentially so each result lands in allAchiReportedSuccessfully before the next
    /// report starts.
    /// </summary>
    private IEnumerator CheckReportAchi()   
    {
        ShowMessagePanel("Please wait, checking achievements...");
        yield return null;
        List<string> achiIds = new List<string>
        {
            AchievementsManager.PracticeMakesPerfectId,// practice
            AchievementsManager.HalfwayId,// halfway
            AchievementsManager.RotationMasterId,//rotation
            AchievementsManager.FinishId,//finish
            AchievementsManager.ScoreId//score
        };
        foreach (var achiId in achiIds)
        {
            CheckIfAchievementReported(achiId);
            // reportingAchi is set only when a report was actually started, so the loop waits only
            // then and stays here until the callback runs.
            while (reportingAchi)
            {
                yield return null;
            }
        }

        // A failed report leaves a message with an OK button. If all reports succeeded, or none
        // was needed (null), the panel is hidden.
        if (allAchiReportedSuccessfully != null && allAchiReportedSuccessfully == true)
        {
            //success so we resume the game
            HideMessagePanel();
        }else if (allAchiReportedSuccessfully != null && allAchiReportedSuccessfully == false)
        {
            ShowMessagePanel("Can't report all achievements", true, false);
        }
        else
        {
            //resume the game because all the achievement has already being reported
            HideMessagePanel();
        }

        allAchiReportedSuccessfully = null;
    }

    private void CheckIfAchievementReported(string idAchi)
    {

        // Reports only when all three hold: unlocked locally, signed in, and not yet marked
        // reported.
        if (AchievementsManager.IfUnlock(idAchi) && GoogleServiceManager.Instance.IsUserAuthenticated() &&
            !AchievementsManager.IfReported(idAchi))
        {
            reportingAchi = true;
            GoogleServiceManager.Instance.ReportAchievement(idAchi, AfterReportAchievements);
        }
    }

    /// <summary>
    /// Once false is set, a later success cannot undo it, because only null becomes true; e.g.
    /// success, fail, success gives true, false, false.
    /// </summary>
    private void AfterReportAchievements(bool success)
    {
        
        reportingAchi = false;
        if (success)
        {
            if (allAchiReportedSuccessfully == null)
            {
                allAchiReportedSuccessfully = true;
            }
        }else if (!success)
        {
            allAchiReportedSuccessfully = false;
        }

    }

    /// <summary>
    /// Signed in: hides the sign-in button, shows the section and posts the total score if it beats
    /// the one already reported. Otherwise it shows only the sign-in button.
    /// </summary>
    private void CheckGooglePlaySection()
    {
        if (GoogleServiceManager.Instance.IsUserAuthenticated())
        {
            signInBtn.SetActive(false);
            googlePlaySection.SetActive(true);
            if(SavesManager.IfBetterTotalScoreThanReported(_totalScore) && _totalScore!=-1 && _totalScore!=0) {
                String id;
                // The leaderboard id is looked up under "GLOBAL"; if that key is absent, nothing
                // is posted.
                if (Constants.RoundNameForLeaderboard.TryGetValue("GLOBAL", out id))
                {
                    GoogleServiceManager.Instance.PostGlobalScore(_totalScore, id, null);
                }
            }
        }
        else
        {
            googlePlaySection.SetActive(false);
            signInBtn.SetActive(true);
        }
    }

    public void ReturnBtnClicked()
    {
        // The first action hides the canvas and shows the waiting text; the second loads the main
        // scene.
        MenuAudioSource.Instance.StartCoroutineBeforeAfterBtnClick(
            () =>
            {
                canvasElements.SetActive(false);
                waitingText.SetActive(true);
            },
            () =>
            {
                LevelManagement.LoadMainScene();
            });
    }

    public void OkBtnClicked()
    {
        MenuAudioSource.Instance.PlayButtonClicked();
        HideMessagePanel();
    }

    public void GooglePlayBtnClicked()
    {
        StartCoroutine(GooglePlayBtnClickHandler());
    }

    /// <summary>
    /// Hides the return button and yields a frame so the message is drawn before Authenticate,
    /// which answers through AfterAuthentication.
    /// </summary>
    private IEnumerator GooglePlayBtnClickHandler()
    {
        MenuAudioSource.Instance.PlayButtonClicked();
        ShowMessagePanel("Signing in...\nPlease wait", false, true);
        okBtn.SetActive(false);
        yield return null;
        GoogleServiceManager.Instance.Authenticate(AfterAuthentication);
    }
    
    public void ShowAchievementsClicked()
    {
        MenuAudioSource.Instance.PlayButtonClicked();
        GoogleServiceManager.Instance.ShowAchievements();
    }

    public void ShowLeaderboardsBtnClicked()
    {
        MenuAudioSource.Instance.PlayButtonClicked();
        GoogleServiceManager.Instance.ShowAllLeaderboards();
    }

    public void ShowGlobalLeaderboardBtnClicked()
    {
        MenuAudioSource.Instance.PlayButtonClicked();
        string id;
        if (Constants.RoundNameForLeaderboard.TryGetValue("GLOBAL", out id))
        {
            GoogleServiceManager.Instance.ShowLeaderboard(id);
        }
    }

    /// <summary>
    /// On success, CheckReportAchi ends in HideMessagePanel, which restores the return button and
    /// sections. On failure, CheckGooglePlaySection runs first, then ShowMessagePanel hides the
    /// sign-in button again, and the return button stays hidden until OK calls HideMessagePanel.
    /// </summary>
    public void AfterAuthentication(bool success)
    {
        string mess;
        if (success)
        {
            mess = "Successfully sign in";
        }
        else
        {
            mess = "Sign in failed";
        }

        if (success)
        {
            StartCoroutine(CheckReportAchi());
        }
        else
        {
            CheckGooglePlaySection();
            ShowMessagePanel(mess,true);
        }
    }


    /// <summary>
    /// This never re-shows the return button; only HideMessagePanel does.
    /// </summary>
    private void ShowMessagePanel(string text, bool showOkButton = false, bool hideReturnBtn = false)
    {
        googlePlaySection.SetActive(false);
        signInBtn.SetActive(false);
        infoSection.SetActive(true);
        messageText.text = text;
        okBtn.SetActive(showOkButton);
        if (hideReturnBtn)
        {
            returnBtnObj.SetActive(false);
        }
    }

    private void HideMessagePanel()
    {
        // Runs first so the right one of the sign-in button or the Google Play section reappears
        // as the info section closes.
        CheckGooglePlaySection();
        infoSection.SetActive(false);
        returnBtnObj.SetActive(true);
    }
    
    public void AchiPracticeClicked()
    {
        AchiPracticeClickHandler();
    }
    
    /// <summary>
    /// Awake passes false to stay silent. The sound plays only when the selection changes, but the
    /// scale and description are reapplied even when it does not.
    /// </summary>
    public void AchiPracticeClickHandler(bool playSound = true)
    {
        if (playSound && activeImg != practiceAchiImg)
        {
            MenuAudioSource.Instance.PlayButtonClicked();
        }
        
        // When activeImg is already this image, it is reset here and shrunk again two lines below.
        activeImg.gameObject.transform.localScale = new Vector3(1,1, 1);
        activeImg = practiceAchiImg;
        practiceAchiImg.gameObject.transform.localScale = scaleVector;
        achiDescriptionText.text = achiDescription[AchievementsManager.PracticeMakesPerfectId];
    }
    
    /// <summary>
    /// Same selection steps as AchiPracticeClickHandler, for the halfway achievement.
    /// </summary>
    public void AchiHalfwayClicked()
    {
        if (activeImg != halfwayAchiImg)
        {
            MenuAudioSource.Instance.PlayButtonClicked();
        }
        activeImg.gameObject.transform.localScale = new Vector3(1,1, 1);
        activeImg = halfwayAchiImg;
        halfwayAchiImg.gameObject.transform.localScale = scaleVector;
        achiDescriptionText.text = achiDescription[AchievementsManager.HalfwayId];
    }
    
    /// <summary>
    /// Same selection steps, for the rotation achievement.
    /// </summary>
    public void AchiRotationClicked()
    {
        if (activeImg != rotationAchiImg)
        {
            MenuAudioSource.Instance.PlayButtonClicked();
        }
        activeImg.gameObject.transform.localScale = new Vector3(1,1, 1);
        activeImg = rotationAchiImg;
        rotationAchiImg.gameObject.transform.localScale = scaleVector;
        achiDescriptionText.text = achiDescription[AchievementsManager.RotationMasterId];
    }
    
    /// <summary>
    /// Same selection steps, for the finish achievement.
    /// </summary>
    public void AchiFinishClicked()
    {
        if (activeImg != finishAchiImg)
        {
            MenuAudioSource.Instance.PlayButtonClicked();
        }
        activeImg.gameObject.transform.localScale = new Vector3(1,1, 1);
        activeImg = finishAchiImg;
        finishAchiImg.gameObject.transform.localScale = scaleVector;
        achiDescriptionText.text = achiDescription[AchievementsManager.FinishId];
    }
    
    /// <summary>
    /// Same selection steps, for the score achievement.
    /// </summary>
    public void AchiScoreClicked()
    {
        if (activeImg != scoreAchiImg)
        {
            MenuAudioSource.Instance.PlayButtonClicked();
        }
        activeImg.gameObject.transform.localScale = new Vector3(1,1, 1);
        activeImg = scoreAchiImg;
        scoreAchiImg.gameObject.transform.localScale = scaleVector;
        achiDescriptionText.text = achiDescription[AchievementsManager.ScoreId];
    }
}
