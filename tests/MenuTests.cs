/*
 * Checks the main menu, options, level select, level preview, help and achievements screens by
 * clicking their buttons through GameRun and matching the printed screen, scene names and saved
 * data. Screens that load a scene need a 0.5 s wait after the click before the new scene shows.
 * Tests that sign in pass a Play Games user to GameRun; without one, sign-in fails. Saves are set
 * up by editing the object SavesManager.Load returns, before the screen under test reads it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameRun;

public class MenuTests
{
    [Fact]
    public void MainMenuIntroShowsPlayAButtonShowsTheWaitTextAndLoadsItsSceneAndQuitEnds()
    {
        using GameRun game = new GameRun();
        // The play button appears only after the intro, some time before 2.1 s.
        Assert.DoesNotContain("button PlayBtn", game.Run("show"));
        Assert.Contains("button PlayBtn", game.Run("wait 2.1", "show"));
        UiMenuScript menu = Object.FindObjectOfType<UiMenuScript>();
        // After the intro, the play image is white and the sun is at full scale.
        Assert.Equal((Color.white, Vector3.one), (menu.playImg.color, menu.sunImage.transform.localScale));
        Assert.NotNull(GameObject.Find("KongregateAPI(Clone)"));
        // Help first shows the wait text and hides its button, and the scene loads 0.5 s later.
        string shown = game.Run("click HelpBtn", "show");
        Assert.Contains("text PleaseWaitText: Please wait...", shown);
        Assert.DoesNotContain("button HelpBtn", shown);
        Assert.Contains("buttonClick", AudioSource.Played);
        Assert.Contains("scene: 0_help", game.Run("wait 0.5", "show"));
        // The menu hides its quit button; the call is what the button would do.
        game.Run("click ReturnBtn", "wait 0.5", "call UiMenuScript QuitBtnClicked", "wait 1");
        Assert.True(Engine.HasQuit);
    }

    [Fact]
    public void OptionsAreSavedOnReturnAndShownInANewRun()
    {
        string prefs;
        using (GameRun game = new GameRun())
        {
            UiMenuScript menu = Object.FindObjectOfType<UiMenuScript>();
            // Called directly before any wait, so the text read is the one set while the internet
            // check is pending.
            menu.OptionsBtnClicked();
            Assert.Equal("Checking internet connection...", menu.googlePlayOption.text);
            // The check goes to the closed port set in GameRun and fails within 0.1 s, greying the
            // Play Games button.
            string shown = game.Run("wait 0.1", "click TutorialBtn", "click MusicOptionBtn", "click SoundBtn", "show");
            Assert.Contains("text GooglePlayOption: No internet connention", shown);
            Assert.Contains("button GooglePlayBtn (not interactable)", shown);
            Assert.Contains("text ControlsOption: wsad", shown);
            Assert.Contains("button MusicOptionBtn (not interactable)", shown);
            // The click on the greyed button is refused, while the Return in the same Run still
            // goes through and saves the options.
            Assert.Contains("no active button GooglePlayBtn", game.Run("click GooglePlayBtn", "click ReturnBtn"));
            Assert.Equal(0f, AudioListener.volume);
            prefs = game.Keep();
        }
        using GameRun again = new GameRun(prefs);
        // A new run on the kept file shows the saved options and starts muted.
        string options = again.Run("click OptionsBtn", "show");
        Assert.Contains("text TutorialOption: Off", options);
        Assert.Contains("text SoundOption: Off", options);
        Assert.Contains("text MusicOptionBtnText: Off", options);
        Assert.Equal(0f, AudioListener.volume);
    }

    [Fact]
    public void SoundIconFlipsTheSavedSoundTheVolumeAndTheIcon()
    {
        using GameRun game = new GameRun();
        UiSoundButtonScript icon = Object.FindObjectOfType<UiSoundButtonScript>();
        game.Run("wait 0.1", "click SoundIcon");
        // Each click flips the saved sound flag, the listener volume and the icon's sprite
        // together.
        Assert.Equal((0, 0f, icon.SoundOff), (PlayerPrefs.GetInt("sound"), AudioListener.volume, icon.SoundImg.sprite));
        game.Run("click SoundIcon");
        Assert.Equal((1, 1f, icon.SoundOn), (PlayerPrefs.GetInt("sound"), AudioListener.volume, icon.SoundImg.sprite));
    }

    [Fact]
    public void LevelSelectOnANewSaveOpensOnlyTheFirstLevel()
    {
        using GameRun game = new GameRun();
        // On a new save Level1 is open, Level2 is locked and the first panel has no Back button.
        string shown = game.Run(ToLevels.Append("show").ToArray());
        Assert.Contains("button Level2 (not interactable)", shown);
        Assert.DoesNotContain("button Level1 (", shown);
        Assert.DoesNotContain("button BackBtn", shown);
        Assert.True(GameObject.Find("Level1").GetComponent<Image>().color.r < 1f);
        Assert.Contains("no active button Level2", game.Run("click Level2"));
        // Next shows the panel starting at Level11, the last one, which has no Next button.
        shown = game.Run("click NextBtn", "show");
        Assert.Contains("button Level11 (not interactable)", shown);
        Assert.DoesNotContain("button NextBtn", shown);
        shown = game.Run("click BackBtn", "click Level1", "wait 0.5", "show");
        Assert.Contains("scene: 0_levelPreview", shown);
        Assert.Contains("text RoundNameText: ROUND 1", shown);
        // With no saved result the best score shows "-".
        Assert.Contains("text BestScoreText: -", shown);
    }

    [Fact]
    public void LevelSelectWithAllClearedOpensTheLastPanelAndDebugHandlersReset()
    {
        using GameRun game = new GameRun();
        // Clear edits the loaded save in place, so the level select built next sees all 20 levels
        // cleared.
        SaveData save = Clear(1, 20);
        save.AchiUnlocked.Add(AchievementsManager.HalfwayId);
        string shown = game.Run(ToLevels.Append("show").ToArray());
        // Removing carriage returns lets the newline match on either line ending; the select opens
        // on the last panel, with Back but no Next.
        Assert.Contains("button Level20\n", shown.Replace("\r", ""));
        Assert.Contains("button BackBtn", shown);
        Assert.DoesNotContain("button NextBtn", shown);
        // The debug buttons are hidden outside debug mode; the calls are what they would do.
        game.Run("call UiLevelsScript ResetAchievementsClick", "call UiLevelsScript ResetBestScoreReported");
        // The resets act on the same save object, so the checks read the reference kept above.
        Assert.Empty(save.AchiUnlocked);
        Assert.All(save.MapDataList, m => Assert.Equal(0f, m.bestReportedScore));
        game.Run("call UiLevelsScript DeleteSavesClick");
        // Deleting removes the saved key and leaves an empty level list.
        Assert.False(PlayerPrefs.HasKey("androidSteppers"));
        Assert.Empty(SavesManager.Load().MapDataList);
        Assert.Contains("scene: 0_main", game.Run("click ReturnBtn", "wait 0.5", "show"));
    }

    [Fact]
    public void PreviewFailedSignInGoAndReturn()
    {
        using GameRun game = new GameRun();
        game.Run(ToPreview);
        string shown = game.Run("click SignInBtn", "show");
        Assert.Contains("text MessageText: Sign in failed", shown);
        Assert.Contains("button OkBtn", shown);
        Assert.Contains("button SignInBtn", game.Run("click OkBtn", "show"));
        Assert.Contains("scene: 0_levels", game.Run("click ReturnBtn", "wait 0.5", "show"));
        game.Run("click Level1", "wait 0.5");
        GoogleMobileAds.Api.BannerView banner = new GoogleMobileAds.Api.BannerView();
        // A banner set as shown must be hidden by Go, which shows the loading text; the level
        // loads 0.5 s later.
        AdsScript.Instance.BannerView = banner;
        banner.Show();
        Assert.Contains("text LoadingText: Loading...", game.Run("click GoBtn", "show"));
        Assert.False(banner.IsShown);
        game.Run("wait 0.5");
        Assert.Equal("1.1", Application.loadedLevelName);
    }

    [Fact]
    public void PreviewSignInShowsTheSectionAndPostsABetterScore()
    {
        using GameRun game = new GameRun(playGamesUser: "ann");
        // A result of 2 modifications in 3.5 s scores 2000 + 350 = 2350, which sign-in shows and
        // records as reported.
        SavesManager.Load().MapDataList.Add(new MapData { name = "1.1", modifications = 2, time = 3.5f });
        game.Run(ToPreview);
        string shown = game.Run("click SignInBtn", "show");
        Assert.Contains("text BestScoreText: 2350", shown);
        Assert.Contains("button LeaderboardBtn", shown);
        Assert.DoesNotContain("button SignInBtn", shown);
        Assert.Equal(2350f, SavesManager.Load().MapDataList[0].bestReportedScore);
        // The leaderboard button prints the level's board with the reported score.
        Assert.Contains("leaderboard LEADERBOARD_ID_1_1: 2350", game.Run("click LeaderboardBtn"));
    }

    [Fact]
    public void HelpPagesWrapAndSkipTheMobilePanel()
    {
        using GameRun game = new GameRun();
        Assert.Contains("text PanelControlsText", game.Run("click HelpBtn", "wait 0.5", "show"));
        // Back from the first page wraps to the last one, the hazards page.
        Assert.Contains("text PanelHazardsText", game.Run("click BackBtn", "show"));
        string shown = game.Run("click NextBtn", "click NextBtn", "show");
        Assert.Contains("text PanelSteppersText", shown);
        // Four Next presses from there never show a page mentioning Mobile.
        Assert.DoesNotContain("Mobile", shown + game.Run("click NextBtn", "click NextBtn", "show"));
        Assert.Contains("scene: 0_main", game.Run("click ReturnBtn", "wait 0.5", "show"));
    }

    [Fact]
    public void AchievementsShowProgressDescriptionsPanelsAndAFailedSignIn()
    {
        using GameRun game = new GameRun();
        // On a new save the totals read zero of 20 levels, and clicking an achievement shows its
        // description and scales it to 0.8.
        string shown = game.Run("click AchievementsBtn", "wait 0.5", "click HalfwayAchi", "show");
        Assert.Contains("text TotalScoreText: COMPLETED\\nLEVELS\\n0 / 20", shown);
        Assert.Contains("text TotalRotationText: TOTAL\\nROTATIONS\\n0", shown);
        Assert.Contains("text TotalTimeText: TOTAL\\nTIME\\n0 s", shown);
        Assert.Contains("text AchiDescriptionText: Complete 10 levels", shown);
        Assert.Equal(0.8f, GameObject.Find("HalfwayAchi").transform.localScale.x, 3);
        // While the failed sign-in message is up, the totals and the Return button are hidden; OK
        // brings them back.
        shown = game.Run("click GooglePlayToggleBtn", "click SignInBtn", "wait 0.1", "show");
        Assert.True(Object.FindObjectOfType<UiAchiementsScript>().GooglePlayToggleOutlineEffect.enabled);
        Assert.DoesNotContain("TotalScoreText", shown);
        Assert.Contains("text MessageText: Sign in failed", shown);
        Assert.DoesNotContain("button ReturnBtn", shown);
        shown = game.Run("click OkBtn", "show");
        Assert.Contains("button SignInBtn", shown);
        Assert.Contains("button ReturnBtn", shown);
        Assert.Contains("scene: 0_main", game.Run("click ReturnBtn", "wait 0.5", "show"));
    }

    [Fact]
    public void AchievementsWithAllClearedShowTheScoreAndReportOnSignIn()
    {
        using GameRun game = new GameRun(playGamesUser: "ann");
        // Each cleared level is 1 modification in 1 s, 1000 + 100 = 1100, so twenty give 22000;
        // 125 s shows as 2 m, 5 s.
        SaveData save = Clear(1, 20);
        save.TotalRotationCount = 2500;
        save.TotalTimeInGame = 125f;
        save.AchiUnlocked.Add(AchievementsManager.PracticeMakesPerfectId);
        string shown = game.Run("click AchievementsBtn", "wait 0.5", "show");
        Assert.Contains("TOTAL\\nSCORE\\n22000", shown);
        Assert.Contains("ROTATIONS\\n2500", shown);
        Assert.Contains("TIME\\n2 m, 5 s", shown);
        Assert.True(GameObject.Find("ScoreAchi").GetComponent<Image>().color.g >= 1f);
        game.Run("click GooglePlayToggleBtn", "click SignInBtn", "wait 0.2");
        // Signing in reports progress for five achievements and the overall score, recording both
        // in the save.
        Assert.Equal(5, GooglePlayGames.PlayGamesPlatform.Instance.ReportedProgress.Count);
        Assert.Equal(5, save.AchiReported.Count);
        Assert.Equal(22000, save.BestOverallScoreReported);
        shown = game.Run("click ShowGlobalLeaderboardBtn", "click ShowLeaderboardsBtn", "click ShowAchievementsBtn", "show");
        // Two of the three buttons print the global board with 22000.
        Assert.Equal(2, shown.Split("leaderboard LEADERBOARD_ID_GLOBAL: 22000").Length - 1);
        Assert.Contains("achievement ACHIEVEMENT_ID_HALFWAY: 100%", shown);
        Assert.Contains("button ShowAchievementsBtn", shown);
    }
}
