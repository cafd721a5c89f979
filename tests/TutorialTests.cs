// Level 1.1's tutorial and the achievements, played from the menus as a person would.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static AchievementsManager;
using static GameRun;

public class TutorialTests
{
    /// <summary>
    /// The command that dismisses each tutorial hint.
    /// </summary>
    private const string Ok = "click TutorialOkBtn";

    /// <summary>Leaves the round with those commands, then opens the achievements screen from the main menu.</summary>
    private static string[] ToAchievements(params string[] leave) =>
        leave.Concat(new[] { "wait 0.5", "click ReturnBtn", "wait 0.5", "click AchievementsBtn", "wait 0.5" }).ToArray();

    /// <summary>
    /// An achievement's image counts as unlocked when its green channel is at full strength.
    /// </summary>
    private static bool Unlocked(string image) => GameObject.Find(image).GetComponent<Image>().color.g >= 1f;

    [Fact]
    public void TheTutorialUnlocksEachControlInTurnAndItsLastStepUnlocksPracticeMakesPerfect()
    {
        using GameRun game = Level1(true, "ann");
        string shown = game.Run("wait 0.5", "show");
        Assert.Contains("button ExitTutorialBtn", shown);
        // The OK button is inactive until GoOn starts the tutorial.
        Assert.Contains("no active button TutorialOkBtn", game.Run(Ok));
        Assert.Contains("text TutorialText: You can move by using arrows", game.Run("click GoOnBtn", "wait 0.1", "show"));
        // After one step up, the hint asks the player to press F.
        Assert.Contains("press F", game.Run(Walk(Up, 1, "show")));
        // The wait lets the camera switch finish; the hint names the camera icon before its button
        // is available.
        shown = game.Run("hold F 0.1", "wait 1.2", "show");
        Assert.Contains("camera icon", shown);
        Assert.DoesNotContain("CameraModeBtn", shown);
        // Dismissing the hint unlocks the camera button, and the turn's modification count is
        // still 0.
        shown = game.Run(Ok, W, Turn, "show");
        Assert.Contains("button CameraModeBtn", shown);
        Assert.Contains("modifications 0", shown);
        Assert.DoesNotContain("TutorialText", shown);
        Assert.Contains("wsad keys", game.Run(Walk(Down, 3, "show")));
        game.Run(Ok, W, Turn, S, Turn);
        shown = game.Run(Walk(Up, 4, "show"));
        Assert.Contains("almost finished", shown);
        Assert.Contains("stepper Stepper (1) modifications 2", shown);
        Assert.True(IfUnlock(PracticeMakesPerfectId));
        Assert.DoesNotContain("TutorialText", game.Run(Ok, "show"));
        // The final OK turns the tutorial off in the player preferences.
        Assert.False(PlayerPrefsManager.IfTutorialOn());
        Assert.Contains(PracticeMakesPerfectId, SavesManager.Load().AchiReported);
        game.Run(ToAchievements("click OptionsBtn", "click LevelsBtn"));
        Assert.True(Unlocked("PracticeAchi"));
    }

    [Fact]
    public void TheOptionsHideAndRestoreTheHintAndLeavingTheTutorialFreesEveryControlAtOnce()
    {
        using GameRun game = Level1(true);
        // The options screen hides the hint, and resuming shows it again.
        Assert.DoesNotContain("TutorialText", game.Run("click OptionsBtn", "show"));
        Assert.Contains("text TutorialText: Welcome", game.Run("click ResumeBtn", "show"));
        // At the welcome step, movement is still locked.
        Assert.Contains("position (0.0, 0.0, 0.0)", game.Run(Walk(Up, 1, "show")));
        game.Run("click ExitTutorialBtn");
        string shown = game.Run(Walk(Up, 1, W, Turn, "hold F 0.1", "wait 1.2", "show"));
        Assert.DoesNotContain("TutorialText", shown);
        Assert.Contains("button CameraModeBtn", shown);
        // After leaving, moving, turning and the camera all work at once.
        Assert.Contains("position (0.0, 0.0, 1.0) rotation (90.0, 0.0, 0.0) stepper Stepper (2) modifications 1", shown);
        Assert.Equal(180f, Camera.main.transform.localEulerAngles.y, 1);
    }

    [Fact]
    public void TenClearedLevelsShowHalfwayAfterTheLevelReportItOnceAndTheScreenShowsIt()
    {
        using GameRun game = Level1(user: "ann");
        // Sets up the other cleared levels, so that finishing this round reaches the Halfway
        // count.
        SaveData save = Clear(2, 10);
        // Practice is already unlocked and reported, so Halfway is the only achievement reported.
        save.AchiUnlocked.Add(PracticeMakesPerfectId);
        save.AchiReported.Add(PracticeMakesPerfectId);
        string shown = game.Run(Walk(Up, 6, Step, "show"));
        Assert.Contains("text AchievementText: Achievement Halfway unlocked!", shown);
        Assert.Equal(new[] { HalfwayId }, GooglePlayGames.PlayGamesPlatform.Instance.ReportedProgress.Keys);
        Assert.Contains(HalfwayId, save.AchiReported);
        // The message is gone after five seconds.
        Assert.DoesNotContain("AchievementText", game.Run("wait 5", "show"));
        game.Run(ToAchievements("click ResultsLevelsBtn"));
        Assert.True(Unlocked("HalfwayAchi"));
    }

    /// <summary>A check's answers at a count below its edge, at the edge, and again.</summary>
    private static bool[] Edge(System.Action below, System.Action at, System.Func<bool> check)
    {
        // Returns the check before the edge, then twice at the edge; the expected false, true,
        // false means a check is true only the first time it unlocks.
        below();
        bool before = check();
        at();
        return new[] { before, check(), check() };
    }

    [Fact]
    public void EachCountUnlocksAtItsEdgeAndOnlyOnce()
    {
        using GameRun game = new GameRun();
        SaveData save = SavesManager.Load();
        bool[] once = { false, true, false };
        // Nine cleared levels are not enough, and ten are.
        Assert.Equal(once, Edge(() => Clear(1, 9, 0, 0), () => Clear(10, 10, 0, 0), CheckHalwayUnlock));
        Assert.Equal(once, Edge(() => Clear(11, 19, 0, 0), () => Clear(20, 20, 0, 0), CheckFinishUnlock));
        Assert.Equal(once, Edge(() => save.TotalRotationCount = 1999, () => save.TotalRotationCount = 2000,
            CheckRotationMasterUnlock));
        // Space ruler: a total score of 0 or 1 550 001 is not enough, 1 550 000 is, with every level cleared.
        Assert.False(CheckSpaceRulerUnlock());
        Assert.Equal(once, Edge(() => save.MapDataList[19] = Cleared(20, 1550, 0.01f), () => save.MapDataList[19] = Cleared(20, 1550, 0),
            CheckSpaceRulerUnlock));
        // Removing the first level and re-locking the score achievement lets it unlock again, so
        // false here comes from not every level being cleared.
        save.MapDataList.RemoveAt(0);
        save.AchiUnlocked.Remove(ScoreId);
        Assert.False(CheckSpaceRulerUnlock());
    }
}
