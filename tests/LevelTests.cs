using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
    private const string Up = "hold UpArrow 0.1", Down = "hold DownArrow 0.1", Left = "hold LeftArrow 0.1",
        Right = "hold RightArrow 0.1", Step = "wait 0.8", Turn = "wait 1.3";
    private static readonly string[] ToFinish = { Up, Step, Up, Step, Up, Step, Up, Step, Up, Step, Up, Step, "wait 0.8" };

    /// <summary>A new run: the tutorial turned off in the options, then level 1 from the level select.</summary>
    private static GameRun Play(string prefs = null)
    {
        GameRun game = new GameRun(prefs);
        game.Run("call UiMenuScript OptionsBtnClicked", "call UiMenuScript TutorialBtnClicked", "call UiMenuScript ReturnOptionsBtnClicked",
            "call UiMenuScript PlayBtnClicked", "wait 0.5", "click Level1", "wait 0.5", "call UiPreviewScript GoBtnClicked", "wait 0.5");
        return game;
    }

    private static ControlHandler Handler => ControlHandler.Instance;

    /// <summary>Turns a tile a quarter about the vertical, as many tiles of the real boards are.</summary>
    private static void TurnTile(string name) => GameObject.Find(name).transform.rotation = Quaternion.Euler(0f, 90f, 0f);

    [Fact]
    public void ArrowsAndSwipesStepToTheNextTileButNotPastABarrierOrTheEdge()
    {
        using GameRun game = Play();
        game.Run(Up, "wait 0.1");
        Assert.True(Handler.GetComponentInChildren<Animator>().GetBool("StartWalk"));
        Assert.Contains(AudioSource.Played, clip => clip.StartsWith("walkStep"));
        Assert.Contains("position (0.0, 0.0, 1.0) rotation (0.0, 0.0, 0.0) stepper Stepper (2)", game.Run(Step, "show"));
        Assert.Contains("position (0.0, 0.0, 0.0) rotation (0.0, 0.0, 0.0) stepper Stepper (1)",
            game.Run(Down, Step, Down, Step, Left, Step, "show"));
        game.Run("touch began 600 300", "touch moved 600 360", Step, "touch stationary 600 360", Step, "touch ended 600 360", Step);
        Assert.Contains("position (0.0, 0.0, 2.0) rotation (0.0, 0.0, 0.0) stepper Stepper (3)", game.Run("show"));
        Assert.False(Handler.GetComponentInChildren<Animator>().GetBool("StartWalk"));
    }

    [Fact]
    public void WsadTurnsThePlayerWithItsTileAndEachTurnCounts()
    {
        using GameRun game = Play();
        Assert.Contains("rotation (90.0, 0.0, 0.0) stepper Stepper (1) modifications 1", game.Run("hold W 0.1", Turn, "show"));
        Assert.Equal(90f, GameObject.Find("Stepper (1)").transform.eulerAngles.x, 1);
        Assert.Contains("rotation (0.0, 0.0, 0.0) stepper Stepper (1) modifications 2", game.Run("hold S 0.1", Turn, "show"));
        Assert.Contains("rotation (0.0, 0.0, 90.0) stepper Stepper (1) modifications 3", game.Run("hold A 0.1", Turn, "show"));
        Assert.Contains("rotation (0.0, 0.0, 0.0) stepper Stepper (1) modifications 4", game.Run("hold D 0.1", Turn, "show"));
        game.Run("call AccelerometerHandler SetCoroutineForArrows", "call AccelerometerHandler UpArrowPointerDown",
            "call AccelerometerHandler UpArrowPointerUp", Turn);
        Assert.Contains("rotation (90.0, 0.0, 0.0) stepper Stepper (1) modifications 5", game.Run("show"));
        game.Run("call AccelerometerHandler SetCoroutineForVertical", "tilt 0 0 0.6", "tilt 0 0 0", Turn);
        Assert.Contains("rotation (0.0, 0.0, 0.0) stepper Stepper (1) modifications 6", game.Run("show"));
        game.Run("call AccelerometerHandler SetCoroutineForSlant", "tilt 0 0 -1", "tilt 0 -1 -1", Turn);
        Assert.Contains("rotation (90.0, 0.0, 0.0) stepper Stepper (1) modifications 7", game.Run("show"));
    }

    [Fact]
    public void HalfRotateTurnsOnlyAboutTheAxisItsOrientationAllows()
    {
        using (GameRun game = Play())
        {
            game.Run(Right, Step, "hold A 0.1", Turn, "hold W 0.1", Turn);
            Assert.Contains("rotation (90.0, 0.0, 0.0) stepper StepperHalfRotate (1) modifications 1", game.Run("show"));
        }
        using (GameRun game = Play())
        {
            TurnTile("StepperHalfRotate (1)");
            game.Run(Right, Step, "hold W 0.1", Turn, "hold A 0.1", Turn);
            Assert.Contains("rotation (0.0, 0.0, 90.0) stepper StepperHalfRotate (1) modifications 1", game.Run("show"));
        }
    }

    [Fact]
    public void ForwardSteppersSlideAlongOneAxisAndTurnOrStayOnTheOther()
    {
        using (GameRun game = Play())
        {
            game.Run(Up, Step, Right, Step, "hold D 0.1", Turn, "hold W 0.1", Turn);
            Assert.Contains("position (2.0, 0.0, 1.0) rotation (90.0, 0.0, 0.0) stepper StepperForward (1) modifications 2", game.Run("show"));
        }
        using (GameRun game = Play())
        {
            TurnTile("StepperForward (1)");
            game.Run(Up, Step, Right, Step, "hold W 0.1", Turn, "hold D 0.1", Turn);
            Assert.Contains("position (1.0, 0.0, 2.0) rotation (0.0, 0.0, 270.0) stepper StepperForward (1) modifications 2", game.Run("show"));
        }
    }

    [Fact]
    public void ForwardDontRotateOnlySlidesAlongTheAxisItsOrientationAllows()
    {
        using (GameRun game = Play())
        {
            game.Run(Up, Step, Up, Step, Left, Step, "hold W 0.1", Turn, "hold A 0.1", Turn);
            Assert.Contains("position (-2.0, 0.0, 2.0) rotation (0.0, 0.0, 0.0) stepper StepperForwardDontRotate modifications 1", game.Run("show"));
        }
        using (GameRun game = Play())
        {
            TurnTile("StepperForwardDontRotate");
            game.Run(Up, Step, Up, Step, Left, Step, "hold A 0.1", Turn, "hold W 0.1", Turn);
            Assert.Contains("position (-1.0, 0.0, 3.0) rotation (0.0, 0.0, 0.0) stepper StepperForwardDontRotate modifications 1", game.Run("show"));
        }
    }

    [Fact]
    public void ElevatorRisesUntilBlockedAndDontRotateSteppersTurnNothing()
    {
        using GameRun game = Play();
        game.Run(Up, Step, Up, Step, Up, Step, Right, Step, "hold W 0.1", Turn);
        Assert.Contains("position (1.0, 1.0, 3.0) rotation (0.0, 0.0, 0.0) stepper StepperUpDown (1) modifications 1", game.Run("show"));
        game.Run("hold W 0.1", Turn, "hold A 0.1", Turn, "hold S 0.1", Turn);
        Assert.Contains("position (1.0, 0.0, 3.0) rotation (0.0, 0.0, 0.0) stepper StepperUpDown (1) modifications 2", game.Run("show"));
        game.Run(Up, Step, "hold W 0.1", Turn, "hold A 0.1", Turn, Up, Step, "hold S 0.1", Turn, "hold D 0.1", Turn);
        Assert.Contains("position (1.0, 0.0, 5.0) rotation (0.0, 0.0, 0.0) stepper StepperFullAccessDontRotate modifications 2", game.Run("show"));
    }

    [Fact]
    public void FOrADoubleTapSwingsTheCameraAndTheArrowsFollowIt()
    {
        using GameRun game = Play();
        game.Run("hold F 0.1", "wait 1");
        Assert.Equal(180f, Camera.main.transform.localEulerAngles.y, 1);
        Assert.Contains("position (0.0, 0.0, 1.0)", game.Run(Down, Step, "show"));
        game.Run("touch stationary 600 300 2", "wait 1.1");
        Assert.Equal(0f, Camera.main.transform.localEulerAngles.y, 1);
        Assert.Contains("position (0.0, 0.0, 2.0)", game.Run(Up, Step, "show"));
    }

    [Fact]
    public void ArrowsMapToTheCameraTurnedAQuarterBehindThePlayer()
    {
        using GameRun game = Play();
        game.Run(Right, Step, "hold F 0.1", "wait 1");
        Assert.Equal(1, Handler.CameraRotationModificator);
        Assert.Contains("position (1.0, 0.0, 1.0)", game.Run(Left, Step, "show"));
        Assert.Contains("position (0.0, 0.0, 1.0)", game.Run(Down, Step, "show"));
    }

    [Fact]
    public void CameraModeOrbitsAndZoomsWithTheMouseAndLeavingRestoresTheCamera()
    {
        using GameRun game = Play();
        Transform cam = Camera.main.transform;
        Vector3 start = cam.position;
        game.Run("call UiRoundScript CameraModeClicked", "mouse 600 300 down", "mouse 700 300 down", "mouse 700 300 up");
        Assert.NotEqual(start.x, cam.position.x, 1);
        float distance = cam.position.magnitude;
        Assert.Contains("button CameraModeBtn\n", game.Run("scroll 1", Up, Step, "show"));
        Assert.True(cam.position.magnitude < distance);
        Assert.Contains("stepper Stepper (1)", game.Run("show"));
        Assert.Contains("button CameraModeBtn (not interactable)", game.Run("call UiRoundScript CameraModeClicked", "show"));
        game.Run("wait 1.5");
        Assert.True(Vector3.Distance(start, cam.position) < 0.001f);
        Assert.Contains("stepper Stepper (2)", game.Run(Up, Step, "show"));
    }

    [Fact]
    public void ThePreviewFliesOverTheBoardBeforeInputAndButtonsStart()
    {
        using GameRun game = Play();
        game.Run(ToFinish.Append("call UiRoundScript NextBtnClicked").Append("wait 0.2").ToArray());
        string shown = game.Run(Up, "wait 1", "show");
        Assert.DoesNotContain("button", shown);
        Assert.Contains("stepper Stepper (1)", shown);
        Assert.True(Camera.main.transform.position.y > 3f);
        shown = game.Run("wait 2", Up, Step, "show");
        Assert.Contains("button OptionsBtn", shown);
        Assert.Contains("button CameraModeBtn", shown);
        Assert.Contains("stepper Stepper (2)", shown);
    }

    [Fact]
    public void ReachingTheFinishShowsANewRecordSavesItAndNextLoadsTheNextLevel()
    {
        using GameRun game = Play();
        string shown = game.Run(ToFinish.Append("show").ToArray());
        Assert.Contains("text ResultMainText: New record!!!", shown);
        Assert.Contains("text ResultMiddleColumn: Your result\\nMod : 0\\nTime : ", shown);
        Assert.Contains("success", AudioSource.Played);
        Assert.Equal(1, SavesManager.ClearedLevelsCount());
        Assert.True(SavesManager.GetTotalTime() > 5f);
        shown = game.Run("call UiRoundScript GooglePlayPlatformClicked", "show");
        Assert.Contains("text MessageTextResults: Sign in failed", shown);
        Assert.Contains("text ResultMainText", game.Run("call UiRoundScript OkBtnClicked", "show"));
        Assert.Contains("scene: 1.2", game.Run("call UiRoundScript NextBtnClicked", "wait 0.2", "show"));
    }

    [Fact]
    public void WalkingOntoSpikesKillsAndTwoSecondsLaterShowsTheResult()
    {
        using GameRun game = Play();
        string shown = game.Run(Up, Step, Up, Step, Up, Step, Up, Step, Left, "wait 1", Up, "show");
        Assert.False(Handler.InnerPlayerWrapper.gameObject.activeSelf);
        Assert.Contains("dead", AudioSource.Played);
        Assert.NotNull(GameObject.Find("DeadEffect(Clone)"));
        Assert.DoesNotContain("You are dead!", shown);
        Assert.DoesNotContain("button OptionsBtn", shown);
        shown = game.Run("wait 1.2", "show");
        Assert.Contains("text ResultMainText: You are dead!", shown);
        Assert.Contains("text ResultMiddleColumn: Your result\\nMod : 0\\nTime : ", shown);
        Assert.True(SavesManager.GetTotalTime() > 3f);
        Assert.Contains("stepper Stepper (1)", game.Run("call UiRoundScript RestartBtnClicked", "wait 0.2", "show"));
    }

    [Fact]
    public void ThePauseMenuPausesSwitchesSoundResumesRestartsAndGoesBackToTheLevels()
    {
        using GameRun game = Play();
        string shown = game.Run("call UiRoundScript OptionsBtnClicked", "show");
        Assert.Contains("button ResumeBtn", shown);
        Assert.DoesNotContain("CameraModeBtn", shown);
        Assert.Contains("timeScale 0", shown);
        Assert.Contains("text SoundBtn: Sound: OFF", game.Run("call UiRoundScript SoundBtnClicked", "show"));
        Assert.Equal(0f, AudioListener.volume);
        Assert.Contains("text SoundBtn: Sound: ON", game.Run("call UiRoundScript SoundBtnClicked", "show"));
        shown = game.Run("call UiRoundScript ResumeBtnClicked", "show");
        Assert.Contains("button CameraModeBtn", shown);
        Assert.Contains("timeScale 1", shown);
        game.Run(Up, Step, "call UiRoundScript OptionsBtnClicked", "call UiRoundScript RestartWithUpdateBtnClicked", "wait 0.1");
        Assert.Contains("stepper Stepper (1) modifications 0 timeScale 1", game.Run("show"));
        Assert.True(SavesManager.GetTotalTime() > 0.5f);
        game.Run("call UiRoundScript OptionsBtnClicked", "call UiRoundScript BackToMenuWithUpdateBtnClicked", "wait 0.1");
        Assert.Contains("scene: 0_levels", game.Run("show"));
    }

    [Fact]
    public void TheCompassPointsAtTheFinishFromTheScreenCorner()
    {
        using GameRun game = Play();
        Transform needle = GameObject.Find("Compas").transform;
        Vector3 corner = GameObject.Find("CompasCamera").transform.InverseTransformPoint(needle.position);
        Assert.True(corner.x > 0f && corner.y > 0f);
        game.Run(Right, Step);
        Vector3 toFinish = GameObject.FindGameObjectWithTag("Finish").transform.position - Handler.transform.position;
        Assert.True(Vector3.Angle(toFinish, needle.forward) < 0.1f);
        new GameObject("HideCompas").AddComponent<HideCompas>();
        Assert.Null(GameObject.Find("CompasCamera"));
    }

    [Fact]
    public void ProgressIsThereInANewRunAndASecondClearKeepsTheBest()
    {
        string prefs;
        using (GameRun game = Play())
        {
            game.Run(ToFinish);
            prefs = game.PrefsFile;
            game.Run("quit");
        }
        using (GameRun game = new GameRun(prefs))
        {
            Assert.Contains("button Level2\n", game.Run("call UiMenuScript PlayBtnClicked", "wait 0.5", "show"));
            game.Run("click Level1", "wait 0.5", "call UiPreviewScript GoBtnClicked", "wait 0.5");
            string shown = game.Run(new[] { "hold W 0.1", Turn, "hold S 0.1", Turn }.Concat(ToFinish).Append("show").ToArray());
            Assert.Contains("text ResultMainText: Level complete", shown);
            Assert.Contains("text ResultRightColumn: Best result\\nMod : 0", shown);
            Assert.Contains("text ResultLeftColumn: Your result\\nMod : 2", shown);
        }
    }

    [Fact]
    public void TheScoreWeighsModificationsAndHundredthsOfASecond()
    {
        Assert.Equal(2350, Utils.CalculateScore(2, 3.5f));
        Assert.Equal(int.MaxValue, Utils.CalculateScore(int.MaxValue / 1000 + 1, 0f));
    }

    [Fact]
    public void OnlyABetterResultReplacesTheSavedOne()
    {
        using GameRun game = Play();
        Assert.Null(SavesManager.UpdateAndGetMapData(new MapData { name = "1.1", modifications = 2, time = 10f }).name);
        Assert.Equal(2, SavesManager.UpdateAndGetMapData(new MapData { name = "1.1", modifications = 3, time = 1f }).modifications);
        Assert.Equal(3000, SavesManager.GetLevelScore("1.1"));
        Assert.Equal(3000, LevelManagement.Instance.CurrentLevelBestScore);
        SavesManager.UpdateAndGetMapData(new MapData { name = "1.1", modifications = 1, time = 5f });
        Assert.Equal(1500, SavesManager.GetLevelScore("1.1"));
        Assert.Equal(1, SavesManager.ClearedLevelsCount());
    }
}
