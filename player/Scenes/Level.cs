// The level scenes 1.1 ... 1.20: one board builder serves every level.
//
// The board (top view; x to the right, z forward, one unit per tile; every stepper is a flat
// 0.9 x 0.1 x 0.9 box whose top is at y = 0, where the player stands):
//
//   z=6                                 Finish
//   z=5      .                          Stepper (6)   StepperFullAccessDontRotate
//   z=4      Stepper (8) with spikes    Stepper (5)   StepperDontRotate
//   z=3      .                          Stepper (4)   StepperUpDown (1), an ElevatorBlocker 2 above
//   z=2      StepperForwardDontRotate   Stepper (3)   .
//   z=1      .                          Stepper (2)   StepperForward (1)
//   z=0      Stepper (7) | barrier      Stepper (1)   StepperHalfRotate (1)
//            x=-1                       x=0 (start)   x=1
//
// The path is x = 0 from the start to the finish; behind the start is the board's edge. The places
// marked "." and the columns x <= -2 and x >= 2 are free for the hazards and the moving scenery
// (the sliding steppers may move into (2, 1), (1, 2), (-2, 2), (-1, 1) and (-1, 3)); level 1.1's
// tutorial objects go on the path (Tutorial.cs: trigger boxes above the tiles z = 1 to 4 and the
// practice trigger above the start, so no hazard or bullet should cross x = 0).
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    private static void Level()
    {
        string level = Application.loadedLevelName;
        Obj(level, null, "SceneID");

        Add<SwipeDetector>("SwipeDetector");
        Add<AccelerometerHandler>("AccelerometerHandler");

        // The board
        GameObject board = Obj("Board");
        for (int z = 0; z < 6; z++)
        {
            Stepper("Stepper (" + (z + 1) + ")", board, 0, z);
        }
        Stepper("Finish", board, 0, 6, "Finish");
        Stepper("StepperHalfRotate (1)", board, 1, 0);
        Stepper("StepperForward (1)", board, 1, 1);
        Stepper("StepperUpDown (1)", board, 1, 3);
        // The elevator rises one unit; the blocker's top, two units up, stops the second rise.
        Stepper("ElevatorBlocker", board, 1, 3, "ElevatorBlocker").transform.localPosition = new Vector3(1f, 1.95f, 3f);
        Stepper("StepperDontRotate", board, 1, 4);
        Stepper("StepperFullAccessDontRotate", board, 1, 5);
        Stepper("StepperForwardDontRotate", board, -1, 2);
        Stepper("Stepper (7)", board, -1, 0);
        GameObject barrier = Obj("Barrier", board);
        barrier.layer = 10;
        barrier.transform.position = new Vector3(-0.5f, 0.25f, 0f);
        barrier.AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.5f, 0.9f);
        GameObject spikes = Obj("Spikes", Stepper("Stepper (8)", board, -1, 4));
        spikes.transform.localPosition = new Vector3(0f, 0.25f, 0f);
        Trigger(spikes, new Vector3(0.8f, 0.4f, 0.8f));
        spikes.AddComponent<KillPlayerOnTrigger>();
        Hazards(board);

        // The player, its model and the main camera a little above and behind it
        GameObject player = Obj("Player", null, "Player");
        player.AddComponent<ControlHandler>();
        BoxCollider playerCollider = player.AddComponent<BoxCollider>();
        playerCollider.center = new Vector3(0f, 0.25f, 0f);
        playerCollider.size = new Vector3(0.5f, 0.5f, 0.5f);
        player.AddComponent<Rigidbody>();
        Obj("PlayerModel", player, "PlayerModel").AddComponent<Animator>();
        GameObject mainCamera = Obj("Main Camera", player, "MainCamera");
        mainCamera.transform.localPosition = new Vector3(0f, 1.5f, -2f);
        mainCamera.transform.localRotation = Quaternion.Euler(30f, 0f, 0f);
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<CameraManager>();

        // The compass: its own camera at the main camera, the needle at the screen's corner
        GameObject compasCamera = Obj("CompasCamera", mainCamera);
        compasCamera.AddComponent<Camera>();
        CompasHandler compas = compasCamera.AddComponent<CompasHandler>();
        compas.compas = Obj("Compas", compasCamera).transform;
        compas.player = player.transform;

        LevelManagement management = Add<LevelManagement>("LevelManagement");
        management.DeadEffect = Engine.MakePrefab(Obj("DeadEffect"));
        management.BulletExplosionEffect = Engine.MakePrefab(Obj("BulletExplosionEffect"));
        GameObject detonator = Obj("Detonator");
        detonator.AddComponent<Detonator>();
        management.Detonator = Engine.MakePrefab(detonator);
        Fill(management);

        AudioManager audio = Add<AudioManager>("AudioManager");
        audio.gameObject.AddComponent<AudioSource>();
        audio.buttonClickClip = Clip("buttonClick");
        audio.walkSteps.Add(Clip("walkStep1", 0.2f));
        audio.walkSteps.Add(Clip("walkStep2", 0.2f));
        audio.mineDetonationAudioClips.Add(Clip("mineNear"));
        audio.mineDetonationAudioClips.Add(Clip("mineFar"));
        audio.cannonShotAudioClips.Add(Clip("cannonShot1"));
        audio.cannonShotAudioClips.Add(Clip("cannonShot2"));
        Fill(audio);

        RoundUi();
        // Level 1.1's tutorial objects (Tutorial.cs), after the round's interface that they read
        if (level == "1.1")
        {
            Tutorial();
        }

        // The camera preview of levels 1.2 to 1.20 (1.1 has none)
        if (level != "1.1")
        {
            CameraMovementManager preview = Add<CameraMovementManager>("LevelSpecific");
            preview.tag = "LevelSpecific";
            preview.points = new[] { Point("Point (1)", preview.gameObject, new Vector3(0f, 6f, 3f), 90f, 0f),
                                     Point("Point (2)", preview.gameObject, new Vector3(4f, 4f, 7f), 30f, 225f) };
        }
    }

    /// <summary>A flat stepper box with its top at (x, 0, z).</summary>
    private static GameObject Stepper(string name, GameObject parent, float x, float z, string tag = "Stepper")
    {
        GameObject stepper = Obj(name, parent, tag);
        stepper.transform.localPosition = new Vector3(x, -0.05f, z);
        stepper.AddComponent<BoxCollider>().size = new Vector3(0.9f, 0.1f, 0.9f);
        return stepper;
    }

    private static Transform Point(string name, GameObject parent, Vector3 position, float pitch, float yaw)
    {
        Transform point = Obj(name, parent).transform;
        point.position = position;
        point.rotation = Quaternion.Euler(pitch, yaw, 0f);
        return point;
    }

    /// <summary>The round's interface: options and camera buttons, the pause menu, the results
    /// panel with its message, the arrows, the achievement banner.</summary>
    private static void RoundUi()
    {
        GameObject canvas = Obj("RoundCanvas");
        UiRoundScript ui = canvas.AddComponent<UiRoundScript>();
        ui.optionBtn = Button("OptionsBtn", canvas, null, ui.OptionsBtnClicked).gameObject;
        ui.cameraModeBtn = Button("CameraModeBtn", canvas, null, ui.CameraModeClicked);
        ui.cameraModeObj = ui.cameraModeBtn.gameObject;
        ui.cameraModeImg = ui.cameraModeBtn.GetComponent<Image>();

        ui.menuPanel = Obj("MenuPanel", canvas);
        ui.menuElements = Obj("MenuElements", ui.menuPanel);
        Button("ResumeBtn", ui.menuElements, "Resume", ui.ResumeBtnClicked);
        Button("RestartBtn", ui.menuElements, "Restart", ui.RestartWithUpdateBtnClicked);
        ui.soundOptionText = Button("SoundBtn", ui.menuElements, null, ui.SoundBtnClicked).gameObject.AddComponent<Text>();
        ui.soundOptionText.text = "Sound: ON";
        Button("LevelsBtn", ui.menuElements, "Levels", ui.BackToMenuWithUpdateBtnClicked);
        ui.exitGameObj = Button("ExitGameBtn", ui.menuElements, "Exit", ui.ExitGameWithUpdateBtnClicked).gameObject;
        ui.messageTextMenuObj = Inactive(Text("MessageTextMenu", ui.menuPanel, "Loading\nPlease wait...").gameObject);

        ui.resultsPanel = Obj("ResultsPanel", canvas);
        ui.resultsScreenComponents = Obj("ResultsScreenComponents", ui.resultsPanel);
        ui.resultMainText = Text("ResultMainText", ui.resultsScreenComponents);
        ui.resultLeftColumn = Text("ResultLeftColumn", ui.resultsScreenComponents);
        ui.resultMiddleColumn = Text("ResultMiddleColumn", ui.resultsScreenComponents);
        ui.resultRightColumn = Text("ResultRightColumn", ui.resultsScreenComponents);
        ui.nextBtn = Button("NextBtn", ui.resultsScreenComponents, "Next", ui.NextBtnClicked).gameObject;
        Button("ResultsRestartBtn", ui.resultsScreenComponents, "Restart", ui.RestartBtnClicked);
        Button("ResultsLevelsBtn", ui.resultsScreenComponents, "Levels", ui.BackToMenuBtnClicked);
        ui.googlePlayBtn = Button("GooglePlayBtn", ui.resultsScreenComponents, "Sign in", ui.GooglePlayPlatformClicked).gameObject;
        ui.googlePlaySection = Obj("GooglePlaySection", ui.resultsScreenComponents);
        Button("LeaderboardBtn", ui.googlePlaySection, "Leaderboard", ui.LeaderboardBtnClicked);
        ui.messageTextResults = Text("MessageTextResults", ui.resultsPanel, "Checking scores...\nPlease wait");
        ui.messageTextResultsObj = ui.messageTextResults.gameObject;
        ui.okBtn = Button("OkBtn", ui.resultsPanel, "OK", ui.OkBtnClicked).gameObject;

        ui.arrowsPanel = Obj("ArrowsPanel", canvas);
        Button("UpArrow", ui.arrowsPanel);
        Button("DownArrow", ui.arrowsPanel);
        Button("LeftArrow", ui.arrowsPanel);
        Button("RightArrow", ui.arrowsPanel);
        ui.internetConnectionSection = Obj("InternetConnectionSection", canvas);
        ui.internetConnectionText = Text("InternetConnectionText", ui.internetConnectionSection, "Checking internet connection...");
        ui.achievementPanel = Obj("AchievementPanel", canvas);
        ui.achievementText = Text("AchievementText", ui.achievementPanel);
        ui.achievementUnlockedString = "Achievement {0} unlocked!";
        FpsCounter fps = Add<FpsCounter>("FpsCounter", canvas);
        fps.FpsText = fps.gameObject.AddComponent<Text>();
        ui.fpsCounter = fps.gameObject;
        Fill(ui);
    }
}
