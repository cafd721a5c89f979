/*
 * Checks level 1's movement, tile turns, cameras, menus, results and saved progress by running the
 * player's commands and matching the printed screen, whose lines give position, rotation, the
 * stepper stood on and the modifications count. Several tests repeat a case in a second run with
 * one tile turned a quarter, showing that the allowed axis follows the tile. Some keep the prefs
 * file and open a new GameRun on it, checking what survives between runs.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameRun;

public class LevelTests
{
    /// <summary>
    /// Read anew on each use, so after a restart or scene load it names the handler current at that
    /// moment.
    /// </summary>
    private static ControlHandler Handler => ControlHandler.Instance;

    /// <summary>Turns a tile a quarter about the vertical, as many tiles of the real boards are.</summary>
    private static void TurnTile(string name) => GameObject.Find(name).transform.rotation = Quaternion.Euler(0f, 90f, 0f);

    [Fact]
    public void ArrowsAndSwipesStepToTheNextTileButNotPastABarrierOrTheEdge()
    {
        using GameRun game = Level1();
        // 0.1 s into the Up press the walk animation flag is set and a step clip has played.
        game.Run(Up, "wait 0.1");
        Assert.True(Handler.GetComponentInChildren<Animator>().GetBool("StartWalk"));
        Assert.Contains(AudioSource.Played, clip => clip.StartsWith("walkStep"));
        Assert.Contains("position (0.0, 0.0, 1.0) rotation (0.0, 0.0, 0.0) stepper Stepper (2)", game.Run(Step, "show"));
        // From (0,0,1) the first Down reaches the start; the second Down and the Left are refused,
        // leaving the player there.
        Assert.Contains("position (0.0, 0.0, 0.0) rotation (0.0, 0.0, 0.0) stepper Stepper (1)",
            game.Run(Down, Step, Down, Step, Left, Step, "show"));
        // The upward swipe, held through its stationary phase, carries the player two tiles to
        // Stepper (3); once the touch ends the walk flag is cleared.
        game.Run("touch began 600 300", "touch moved 600 360", Step, "touch stationary 600 360", Step, "touch ended 600 360", Step);
        Assert.Contains("position (0.0, 0.0, 2.0) rotation (0.0, 0.0, 0.0) stepper Stepper (3)", game.Run("show"));
        Assert.False(Handler.GetComponentInChildren<Animator>().GetBool("StartWalk"));
    }

    [Fact]
    public void WsadTurnsThePlayerWithItsTileAndEachTurnCounts()
    {
        using GameRun game = Level1();
        // Each of W, S, A and D turns the tile the player stands on, together with the player, and
        // adds one modification: W and S about x, A and D about z.
        Assert.Contains("rotation (90.0, 0.0, 0.0) stepper Stepper (1) modifications 1", game.Run(W, Turn, "show"));
        Assert.Equal(90f, GameObject.Find("Stepper (1)").transform.eulerAngles.x, 1);
        Assert.Contains("rotation (0.0, 0.0, 0.0) stepper Stepper (1) modifications 2", game.Run(S, Turn, "show"));
        Assert.Contains("rotation (0.0, 0.0, 90.0) stepper Stepper (1) modifications 3", game.Run(A, Turn, "show"));
        Assert.Contains("rotation (0.0, 0.0, 0.0) stepper Stepper (1) modifications 4", game.Run(D, Turn, "show"));
        // The on-screen arrows and two tilt modes go through AccelerometerHandler; each mode is
        // switched on by its call before its input, and each turn raises the count by one.
        game.Run("call AccelerometerHandler SetCoroutineForArrows", "call AccelerometerHandler UpArrowPointerDown",
            "call AccelerometerHandler UpArrowPointerUp", Turn);
        Assert.Contains("rotation (90.0, 0.0, 0.0) stepper Stepper (1) modifications 5", game.Run("show"));
        // Tilting z to 0.6 and back turns the tile back to 0, as S would.
        game.Run("call AccelerometerHandler SetCoroutineForVertical", "tilt 0 0 0.6", "tilt 0 0 0", Turn);
        Assert.Contains("rotation (0.0, 0.0, 0.0) stepper Stepper (1) modifications 6", game.Run("show"));
        game.Run("call AccelerometerHandler SetCoroutineForSlant", "tilt 0 0 -1", "tilt 0 -1 -1", Turn);
        Assert.Contains("rotation (90.0, 0.0, 0.0) stepper Stepper (1) modifications 7", game.Run("show"));
    }

    [Fact]
    public void HalfRotateTurnsOnlyAboutTheAxisItsOrientationAllows()
    {
        using (GameRun game = Level1())
        {
            // Unturned, A is ignored and only W turns the tile, so the count is 1.
            game.Run(Right, Step, A, Turn, W, Turn);
            Assert.Contains("rotation (90.0, 0.0, 0.0) stepper StepperHalfRotate (1) modifications 1", game.Run("show"));
        }
        using (GameRun game = Level1())
        {
            // Turned a quarter, W is ignored and A turns the tile about z.
            TurnTile("StepperHalfRotate (1)");
            game.Run(Right, Step, W, Turn, A, Turn);
            Assert.Contains("rotation (0.0, 0.0, 90.0) stepper StepperHalfRotate (1) modifications 1", game.Run("show"));
        }
    }

    [Fact]
    public void ForwardSteppersSlideAlongOneAxisAndTurnOrStayOnTheOther()
    {
        using (GameRun game = Level1())
        {
            // Unturned, D slides the player from x 1 to 2 and W turns the tile; both count.
            game.Run(Up, Step, Right, Step, D, Turn, W, Turn);
            Assert.Contains("position (2.0, 0.0, 1.0) rotation (90.0, 0.0, 0.0) stepper StepperForward (1) modifications 2", game.Run("show"));
        }
        using (GameRun game = Level1())
        {
            // Turned, W slides the player from z 1 to 2 and D turns about z, to 270; both count.
            TurnTile("StepperForward (1)");
            game.Run(Up, Step, Right, Step, W, Turn, D, Turn);
            Assert.Contains("position (1.0, 0.0, 2.0) rotation (0.0, 0.0, 270.0) stepper StepperForward (1) modifications 2", game.Run("show"));
        }
    }

    [Fact]
    public void ForwardDontRotateOnlySlidesAlongTheAxisItsOrientationAllows()
    {
        using (GameRun game = Level1())
        {
            // Only one of the two presses moves the player, along x on the unturned tile; the
            // rotation stays 0 and the count reaches 1.
            game.Run(Walk(Up, 2, Left, Step, W, Turn, A, Turn));
            Assert.Contains("position (-2.0, 0.0, 2.0) rotation (0.0, 0.0, 0.0) stepper StepperForwardDontRotate modifications 1", game.Run("show"));
        }
        using (GameRun game = Level1())
        {
            TurnTile("StepperForwardDontRotate");
            // Turned, the slide goes along z instead, ending at (-1,0,3).
            game.Run(Walk(Up, 2, Left, Step, A, Turn, W, Turn));
            Assert.Contains("position (-1.0, 0.0, 3.0) rotation (0.0, 0.0, 0.0) stepper StepperForwardDontRotate modifications 1", game.Run("show"));
        }
    }

    [Fact]
    public void ElevatorRisesUntilBlockedAndDontRotateSteppersTurnNothing()
    {
        using GameRun game = Level1();
        // W lifts the elevator with the player to y 1.
        game.Run(Walk(Up, 3, Right, Step, W, Turn));
        Assert.Contains("position (1.0, 1.0, 3.0) rotation (0.0, 0.0, 0.0) stepper StepperUpDown (1) modifications 1", game.Run("show"));
        // A second W adds nothing as the rise is blocked, nor does A; S lowers the elevator and
        // counts.
        game.Run(W, Turn, A, Turn, S, Turn);
        Assert.Contains("position (1.0, 0.0, 3.0) rotation (0.0, 0.0, 0.0) stepper StepperUpDown (1) modifications 2", game.Run("show"));
        // On the don't-rotate steppers none of the four turns changes the rotation or the count,
        // which stays at 2.
        game.Run(Up, Step, W, Turn, A, Turn, Up, Step, S, Turn, D, Turn);
        Assert.Contains("position (1.0, 0.0, 5.0) rotation (0.0, 0.0, 0.0) stepper StepperFullAccessDontRotate modifications 2", game.Run("show"));
    }

    [Fact]
    public void FOrADoubleTapSwingsTheCameraAndTheArrowsFollowIt()
    {
        using GameRun game = Level1();
        // F swings the camera half a turn about y, so Down now moves the player toward +z, to z 1.
        game.Run("hold F 0.1", "wait 1");
        Assert.Equal(180f, Camera.main.transform.localEulerAngles.y, 1);
        Assert.Contains("position (0.0, 0.0, 1.0)", game.Run(Down, Step, "show"));
        // A double tap swings the camera back, and Up again steps toward +z.
        game.Run("touch stationary 600 300 2", "wait 1.1");
        Assert.Equal(0f, Camera.main.transform.localEulerAngles.y, 1);
        Assert.Contains("position (0.0, 0.0, 2.0)", game.Run(Up, Step, "show"));
    }

    [Fact]
    public void ArrowsMapToTheCameraTurnedAQuarterBehindThePlayer()
    {
        using GameRun game = Level1();
        // From (1,0,0), F sets the modificator to 1: Left then steps +z to (1,0,1) and Down steps
        // -x to (0,0,1).
        game.Run(Right, Step, "hold F 0.1", "wait 1");
        Assert.Equal(1, Handler.CameraRotationModificator);
        Assert.Contains("position (1.0, 0.0, 1.0)", game.Run(Left, Step, "show"));
        Assert.Contains("position (0.0, 0.0, 1.0)", game.Run(Down, Step, "show"));
    }

    [Fact]
    public void CameraModeOrbitsAndZoomsWithTheMouseAndLeavingRestoresTheCamera()
    {
        using GameRun game = Level1();
        game.Run("wait 0.1");
        Transform cam = Camera.main.transform;
        Vector3 start = cam.position;
        // Dragging 100 px to the right orbits the camera off its start x.
        game.Run("click CameraModeBtn", "mouse 600 300 down", "mouse 700 300 down", "mouse 700 300 up");
        Assert.NotEqual(start.x, cam.position.x, 1);
        float distance = cam.position.magnitude;
        // The trailing newline makes the match fail when "(not interactable)" follows the name;
        // scrolling pulls the camera in, and the arrow press does not move the player while the
        // mode is on.
        Assert.Contains("button CameraModeBtn\n", game.Run("scroll 1", Up, Step, "show"));
        Assert.True(cam.position.magnitude < distance);
        Assert.Contains("stepper Stepper (1)", game.Run("show"));
        // Leaving the mode greys the button until the camera is back at its start, within 0.001,
        // after which arrows move the player again.
        Assert.Contains("button CameraModeBtn (not interactable)", game.Run("click CameraModeBtn", "show"));
        game.Run("wait 1.5");
        Assert.True(Vector3.Distance(start, cam.position) < 0.001f);
        Assert.Contains("stepper Stepper (2)", game.Run(Up, Step, "show"));
    }

    [Fact]
    public void ThePreviewFliesOverTheBoardBeforeInputAndButtonsStart()
    {
        using GameRun game = Level1();
        // Finishing level 1 and pressing Next loads the next level, so the checks below run on
        // that level's preview.
        game.Run(Walk(Up, 6, Step, "click NextBtn", "wait 0.2"));
        // During the preview no button is listed, Up does not move the player and the camera is
        // above y 3.
        string shown = game.Run(Up, "wait 1", "show");
        Assert.DoesNotContain("button", shown);
        Assert.Contains("stepper Stepper (1)", shown);
        Assert.True(Camera.main.transform.position.y > 3f);
        // Two seconds on, the buttons are up and Up steps to Stepper (2).
        shown = game.Run("wait 2", Up, Step, "show");
        Assert.Contains("button OptionsBtn", shown);
        Assert.Contains("button CameraModeBtn", shown);
        Assert.Contains("stepper Stepper (2)", shown);
    }

    [Fact]
    public void ReachingTheFinishShowsANewRecordSavesItAndNextLoadsTheNextLevel()
    {
        using GameRun game = Level1();
        // Six steps up reach the finish; the shown text carries its newlines as the two characters
        // backslash and n.
        string shown = game.Run(Walk(Up, 6, Step, "show"));
        Assert.Contains("text ResultMainText: New record!!!", shown);
        Assert.Contains("text ResultMiddleColumn: Your result\\nMod : 0\\nTime : ", shown);
        Assert.Contains("success", AudioSource.Played);
        Assert.Equal(1, SavesManager.ClearedLevelsCount());
        Assert.InRange(SavesManager.GetTotalTime(), 4.5f, 5.4f);
        // With no Play Games user set, sign-in fails, and OK returns to the result.
        shown = game.Run("click GooglePlayBtn", "show");
        Assert.Contains("text MessageTextResults: Sign in failed", shown);
        Assert.Contains("text ResultMainText", game.Run("click OkBtn", "show"));
        Assert.Contains("scene: 1.2", game.Run("click NextBtn", "wait 0.2", "show"));
    }

    [Fact]
    public void WalkingOntoSpikesKillsAndTwoSecondsLaterShowsTheResult()
    {
        using GameRun game = Level1();
        // Four up, one left and another Up walk onto the spikes; the player wrapper is switched
        // off and a death effect spawned, while the result and buttons stay hidden for now.
        string shown = game.Run(Walk(Up, 4, Left, "wait 1", Up, "show"));
        Assert.False(Handler.InnerPlayerWrapper.gameObject.activeSelf);
        Assert.Contains("dead", AudioSource.Played);
        Assert.NotNull(GameObject.Find("DeadEffect(Clone)"));
        Assert.DoesNotContain("You are dead!", shown);
        Assert.DoesNotContain("button OptionsBtn", shown);
        // 1.2 s later the result shows and the wrapper is back at its local rest position.
        shown = game.Run("wait 1.2", "show");
        Assert.Contains("text ResultMainText: You are dead!", shown);
        Assert.True(Handler.InnerPlayerWrapper.localPosition == new Vector3(0f, 0.175f, 0f));
        Assert.Contains("text ResultMiddleColumn: Your result\\nMod : 0\\nTime : ", shown);
        Assert.True(SavesManager.GetTotalTime() > 3f);
        Assert.Contains("stepper Stepper (1)", game.Run("click ResultsRestartBtn", "wait 0.2", "show"));
    }

    [Fact]
    public void ThePauseMenuPausesSwitchesSoundResumesRestartsAndGoesBackToTheLevels()
    {
        using GameRun game = Level1();
        // The pause menu sets timeScale to 0 and hides the camera-mode button.
        string shown = game.Run("wait 0.1", "click OptionsBtn", "show");
        Assert.Contains("button ResumeBtn", shown);
        Assert.DoesNotContain("CameraModeBtn", shown);
        Assert.Contains("timeScale 0", shown);
        Assert.Contains("text SoundBtn: Sound: OFF", game.Run("click SoundBtn", "show"));
        Assert.Equal(0f, AudioListener.volume);
        Assert.Contains("text SoundBtn: Sound: ON", game.Run("click SoundBtn", "show"));
        shown = game.Run("click ResumeBtn", "show");
        Assert.Contains("button CameraModeBtn", shown);
        Assert.Contains("timeScale 1", shown);
        // After resume the menu's button is gone, so clicking it reports no active button.
        Assert.Contains("no active button ResumeBtn", game.Run("click ResumeBtn"));
        game.Run(Up, Step, "click OptionsBtn", "click RestartBtn", "wait 0.1");
        // Restart returns to the first stepper with the count reset and time running, while total
        // time keeps what was already spent.
        Assert.Contains("stepper Stepper (1) modifications 0 timeScale 1", game.Run("show"));
        Assert.True(SavesManager.GetTotalTime() > 0.5f);
        game.Run("click OptionsBtn", "click LevelsBtn", "wait 0.1");
        Assert.Contains("scene: 0_levels", game.Run("show"));
    }

    [Fact]
    public void TheCompassPointsAtTheFinishFromTheScreenCorner()
    {
        using GameRun game = Level1();
        game.Run("wait 0.1");
        Transform needle = GameObject.Find("Compas").transform;
        // In the compass camera's local space the needle sits right of and above centre, in the
        // upper right corner.
        Vector3 corner = GameObject.Find("CompasCamera").transform.InverseTransformPoint(needle.position);
        Assert.True(corner.x > 0f && corner.y > 0f);
        game.Run(Right, Step);
        Vector3 toFinish = GameObject.FindGameObjectWithTag("Finish").transform.position - Handler.transform.position;
        Assert.True(Vector3.Angle(toFinish, needle.forward) < 0.1f);
        new GameObject("HideCompas").AddComponent<HideCompas>();
        // The compass camera is gone as soon as the component is added, with no frame run in
        // between.
        Assert.Null(GameObject.Find("CompasCamera"));
    }

    [Fact]
    public void ProgressAndTheTotalsAddedOnExitAreThereInANewRunAndASecondClearKeepsTheBest()
    {
        string prefs;
        using (GameRun game = Level1())
        {
            // The round always hides its exit button; the call is what the button would do.
            game.Run(Walk(Up, 6, Step, "call UiRoundScript ExitGameWithUpdateBtnClicked", "wait 1"));
            // Keep stops Dispose from deleting the prefs file, so the second run loads this run's
            // progress.
            Assert.True(Engine.HasQuit);
            prefs = game.Keep();
        }
        using (GameRun game = new GameRun(prefs))
        {
            // Level2 is listed without "(not interactable)", so the first clear was saved.
            Assert.Contains("button Level2\n", game.Run(ToLevels.Append("show").ToArray()));
            game.Run("click Level1", "wait 0.5", "click GoBtn", "wait 0.5");
            Assert.True(SavesManager.GetTotalTime() > 2 * SavesManager.Load().MapDataList[0].time);
            // Two turns make the second clear worse than the first, so the saved best of 0
            // modifications stays.
            game.Run(W, Turn, S, Turn);
            string shown = game.Run(Walk(Up, 6, Step, "show"));
            Assert.Contains("text ResultMainText: Level complete", shown);
            Assert.Contains("text ResultRightColumn: Best result\\nMod : 0", shown);
            Assert.Contains("text ResultLeftColumn: Your result\\nMod : 2", shown);
        }
    }

    [Fact]
    public void InputThatEndsWithoutQuitQuitsAndKeepsTheProgressForTheNextRun()
    {
        string prefs;
        TextReader stdin = Console.In;
        using (GameRun game = new GameRun())
        {
            prefs = game.Keep();
            // The same commands as Level1 plus the finish walk, fed as stdin lines; there is no
            // quit line, so Main quits when the input runs out.
            string[] input = TutorialOff.Concat(ToPreview).Append("click GoBtn").Append("wait 0.5").Concat(Walk(Up, 6, Step)).ToArray();
            Console.SetIn(new StringReader(string.Join("\n", input)));
            Program.Main();
            // Console.In is put back right after Main, so later reads use the real console.
            Console.SetIn(stdin);
            Assert.True(Engine.HasQuit);
        }
        using (GameRun game = new GameRun(prefs))
        {
            Assert.Contains("button Level2\n", game.Run(ToLevels.Append("show").ToArray()));
        }
    }

    [Fact]
    public void TheScoreWeighsModificationsAndHundredthsOfASecondAndOnlyABetterOneReplacesTheSavedResult()
    {
        // The expected values fit modifications × 1000 plus time in hundredths: 2 × 1000 + 350 =
        // 2350; a count over int.MaxValue / 1000 gives int.MaxValue.
        Assert.Equal(2350, Utils.CalculateScore(2, 3.5f));
        Assert.Equal(int.MaxValue, Utils.CalculateScore(int.MaxValue / 1000 + 1, 0f));
        using GameRun game = Level1();
        // With nothing saved yet, the entry returned has no name; the (2, 10 s) result, 2000 +
        // 1000 = 3000, is saved.
        Assert.Null(SavesManager.UpdateAndGetMapData(Cleared(1, 2, 10f)).name);
        // (3, 1 s) scores 3100, worse than 3000, so the saved entry with 2 modifications stays and
        // is returned.
        Assert.Equal(2, SavesManager.UpdateAndGetMapData(Cleared(1, 3, 1f)).modifications);
        Assert.Equal(3000, SavesManager.GetLevelScore("1.1"));
        Assert.Equal(3000, LevelManagement.Instance.CurrentLevelBestScore);
        // (1, 5 s) scores 1500, lower and so better; it replaces the entry without adding a level.
        SavesManager.UpdateAndGetMapData(Cleared(1, 1, 5f));
        Assert.Equal(1500, SavesManager.GetLevelScore("1.1"));
        Assert.Equal(1, SavesManager.ClearedLevelsCount());
    }
}
