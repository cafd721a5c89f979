// J23 (level 1.1's tutorial) and J24 (achievements), played from the menus as a person would.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static AchievementsManager;

public class TutorialTests
{
    private const string Step = "wait 0.8", Turn = "wait 1.3", Ok = "call TutorialManager OkBtnClicked";

    /// <summary>Steps that many tiles with an arrow key, then runs the other commands.</summary>
    private static string Walk(GameRun game, string arrow, int steps, params string[] then) =>
        game.Run(Enumerable.Repeat(new[] { "hold " + arrow + "Arrow 0.1", Step }, steps).SelectMany(c => c).Concat(then).ToArray());

    /// <summary>A new run from the main menu into level 1 (signed in at the preview when a user is given), the tutorial
    /// option on by default.</summary>
    private static GameRun Level1(out string shown, string user = null, bool tutorial = true)
    {
        GameRun game = new GameRun(playGamesUser: user);
        if (!tutorial) PlayerPrefsManager.SetTutorial(false, false);
        game.Run("call UiMenuScript PlayBtnClicked", "wait 0.5", "click Level1", "wait 0.5");
        shown = game.Run(user == null ? "wait 0" : "call UiPreviewScript GooglePlayBtnClicked", "call UiPreviewScript GoBtnClicked", "wait 0.5", "show");
        return game;
    }

    /// <summary>Leaves the round with that command, then opens the achievements screen from the main menu.</summary>
    private static string[] ToAchievements(string leave) =>
        new[] { leave, "wait 0.5", "call UiLevelsScript ReturnBtnClicked", "wait 0.5", "call UiMenuScript AchiBtnClicked", "wait 0.5" };

    private static bool Unlocked(string image) => GameObject.Find(image).GetComponent<Image>().color.g >= 1f;

    [Fact]
    public void TheTutorialUnlocksEachControlInTurnAndItsLastStepUnlocksPracticeMakesPerfect()
    {
        using GameRun game = Level1(out string shown, "ann");
        Assert.Contains("button ExitTutorialBtn", shown);
        Assert.Contains("text TutorialText: You can move by using arrows", game.Run("call TutorialManager GoOnBtnClicked", "wait 0.1", "show"));
        Assert.Contains("press F", Walk(game, "Up", 1, "show"));
        shown = game.Run("hold F 0.1", "wait 1.2", "show");
        Assert.Contains("camera icon", shown);
        Assert.DoesNotContain("CameraModeBtn", shown);
        shown = game.Run(Ok, "hold W 0.1", Turn, "show");
        Assert.Contains("button CameraModeBtn", shown);
        Assert.Contains("modifications 0", shown);
        Assert.DoesNotContain("TutorialText", shown);
        Assert.Contains("wsad keys", Walk(game, "Down", 3, "show"));
        game.Run(Ok, "hold W 0.1", Turn, "hold S 0.1", Turn);
        shown = Walk(game, "Up", 4, "show");
        Assert.Contains("almost finished", shown);
        Assert.Contains("stepper Stepper (1) modifications 2", shown);
        Assert.True(IfUnlock(PracticeMakesPerfectId));
        Assert.DoesNotContain("TutorialText", game.Run(Ok, "show"));
        Assert.False(PlayerPrefsManager.IfTutorialOn());
        Assert.Contains(PracticeMakesPerfectId, SavesManager.Load().AchiReported);
        game.Run(ToAchievements("call UiRoundScript BackToMenuWithUpdateBtnClicked"));
        Assert.True(Unlocked("PracticeAchi"));
    }

    [Fact]
    public void TheOptionsHideAndRestoreTheHintAndLeavingTheTutorialFreesEveryControlAtOnce()
    {
        using GameRun game = Level1(out _);
        Assert.DoesNotContain("TutorialText", game.Run("call UiRoundScript OptionsBtnClicked", "show"));
        Assert.Contains("text TutorialText: Welcome", game.Run("call UiRoundScript ResumeBtnClicked", "show"));
        Assert.Contains("position (0.0, 0.0, 0.0)", Walk(game, "Up", 1, "show"));
        game.Run("call TutorialManager LeaveTutorialBtnClicked");
        string shown = Walk(game, "Up", 1, "hold W 0.1", Turn, "hold F 0.1", "wait 1.2", "show");
        Assert.DoesNotContain("TutorialText", shown);
        Assert.Contains("button CameraModeBtn", shown);
        Assert.Contains("position (0.0, 0.0, 1.0) rotation (90.0, 0.0, 0.0) stepper Stepper (2) modifications 1", shown);
        Assert.Equal(180f, Camera.main.transform.localEulerAngles.y, 1);
    }

    [Fact]
    public void TenClearedLevelsShowHalfwayAfterTheLevelReportItOnceAndTheScreenShowsIt()
    {
        using GameRun game = Level1(out _, "ann", false);
        SaveData save = SavesManager.Load();
        save.MapDataList.AddRange(Enumerable.Range(2, 9).Select(i => Cleared(i, 1, 1f)));
        save.AchiUnlocked.Add(PracticeMakesPerfectId);
        save.AchiReported.Add(PracticeMakesPerfectId);
        string shown = Walk(game, "Up", 6, "wait 0.8", "show");
        Assert.Contains("text AchievementText: Achievement Halfway unlocked!", shown);
        Assert.Equal(new[] { HalfwayId }, GooglePlayGames.PlayGamesPlatform.Instance.ReportedProgress.Keys);
        Assert.Contains(HalfwayId, save.AchiReported);
        Assert.DoesNotContain("AchievementText", game.Run("wait 5", "show"));
        game.Run(ToAchievements("call UiRoundScript BackToMenuBtnClicked"));
        Assert.True(Unlocked("HalfwayAchi"));
    }

    private static MapData Cleared(int level, int modifications = 0, float time = 0f) =>
        new MapData { name = "1." + level, modifications = modifications, time = time };

    /// <summary>A check's answers at a count below its edge, at the edge, and again.</summary>
    private static bool[] Edge(System.Action below, System.Action at, System.Func<bool> check)
    {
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
        Assert.Equal(once, Edge(() => save.MapDataList.AddRange(Enumerable.Range(1, 9).Select(i => Cleared(i))),
            () => save.MapDataList.Add(Cleared(10)), CheckHalwayUnlock));
        Assert.Equal(once, Edge(() => save.MapDataList.AddRange(Enumerable.Range(11, 9).Select(i => Cleared(i))),
            () => save.MapDataList.Add(Cleared(20)), CheckFinishUnlock));
        Assert.Equal(once, Edge(() => save.TotalRotationCount = 1999, () => save.TotalRotationCount = 2000,
            CheckRotationMasterUnlock));
        // Space ruler: a total score of 0 or 1 550 001 is not enough, 1 550 000 is, with every level cleared.
        Assert.False(CheckSpaceRulerUnlock());
        Assert.Equal(once, Edge(() => save.MapDataList[19] = Cleared(20, 1550, 0.01f), () => save.MapDataList[19] = Cleared(20, 1550),
            CheckSpaceRulerUnlock));
        save.MapDataList.RemoveAt(0);
        save.AchiUnlocked.Remove(ScoreId);
        Assert.False(CheckSpaceRulerUnlock());
    }
}
