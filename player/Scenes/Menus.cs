// The menu scenes, built with the objects, names and fields their scripts read.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>A MenuAudioSource with its click source and clip, as every menu scene has.</summary>
    private static void MenuAudio()
    {
        MenuAudioSource menuAudio = Add<MenuAudioSource>("MenuAudioSource");
        // The click clip is read back from the source that Audio returns, so both fields refer to
        // the same clip.
        menuAudio.audioSource = Audio(menuAudio.gameObject, "buttonClick");
        menuAudio.audioClip = menuAudio.audioSource.clip;
    }

    /// <summary>
    /// Builds the main menu. The scene scripts come first, then a canvas whose UiMenuScript fields
    /// are filled with the buttons, texts and panels created below it.
    /// </summary>
    private static void MainMenu()
    {
        Add<FirstSceneScript>("FirstSceneScript");
        Add<AdsScript>("AdsScript");
        MenuAudio();

        GameObject canvas = Obj("Canvas");
        UiMenuScript menu = canvas.AddComponent<UiMenuScript>();
        menu.sunImage = Add<Image>("Sun", canvas);
        // The handlers are methods of the menu component created just above, so that component
        // must exist before any of its buttons are made.
        menu.playBtn = Button("PlayBtn", canvas, null, menu.PlayBtnClicked);
        menu.playImg = menu.playBtn.GetComponent<Image>();
        // The play button starts inactive; its Image is read before the deactivation.
        Inactive(menu.playBtn.gameObject);

        menu.backgroundButtonsCanvas = Obj("BackgroundButtonsCanvas", canvas);
        Button("HelpBtn", menu.backgroundButtonsCanvas, "Help", menu.HelpBtnClicked);
        Button("AchievementsBtn", menu.backgroundButtonsCanvas, "Achievements", menu.AchiBtnClicked);
        Button("OptionsBtn", menu.backgroundButtonsCanvas, "Options", menu.OptionsBtnClicked);
        menu.quitBtn = Button("QuitBtn", menu.backgroundButtonsCanvas, "Quit", menu.QuitBtnClicked).gameObject;
        UiSoundButtonScript sound = Add<UiSoundButtonScript>("SoundIcon", menu.backgroundButtonsCanvas);
        // The sound icon's Button and Image sit on the icon object itself, not on children.
        sound.SoundBtn = sound.gameObject.AddComponent<Button>();
        sound.SoundImg = sound.gameObject.AddComponent<Image>();
        Fill(sound);
        menu.soundScript = sound;
        menu.PleaseWaitText = Text("PleaseWaitText", canvas, "Please wait...").gameObject;

        menu.optionsCanvas = Obj("OptionsCanvas", canvas);
        menu.optionsButtons = Obj("OptionsButtons", menu.optionsCanvas);
        // This field holds the Text found on the Controls button or its children. It is separate
        // from the ControlsOption text created next.
        menu.controlsOptionText = Button("ControlsBtn", menu.optionsButtons, "Controls", menu.ControlsBtnClicked).GetComponentInChildren<Text>();
        menu.controlsOption = Text("ControlsOption", menu.optionsButtons);
        Button("TutorialBtn", menu.optionsButtons, "Tutorial", menu.TutorialBtnClicked);
        menu.tutorialOption = Text("TutorialOption", menu.optionsButtons);
        Button("SoundBtn", menu.optionsButtons, "Sound", menu.SoundBtnClicked);
        menu.soundOption = Text("SoundOption", menu.optionsButtons);
        menu.musicOptionBtn = Button("MusicBtn", menu.optionsButtons, "Music", menu.MusicBtnClicked);
        // Two buttons share MusicBtnClicked, and both are kept in fields.
        menu.musicOptionBtn2 = Button("MusicOptionBtn", menu.optionsButtons, "On", menu.MusicBtnClicked);
        menu.googlePlayButton = Button("GooglePlayBtn", menu.optionsButtons, "Google Play", menu.GooglePlayBtnClicked);
        menu.googlePlayOption = Text("GooglePlayOption", menu.optionsButtons);
        Button("ReturnBtn", menu.optionsButtons, "Return", menu.ReturnOptionsBtnClicked);
        menu.googlePlayPlatformText = Text("GooglePlayPlatformText", menu.optionsCanvas);
        // The platform message button gets no click handler here.
        menu.googlePlatformMessageBtn = Button("GooglePlatformMessageBtn", menu.optionsCanvas, "OK");

        menu.debugTest = Obj("DebugTest", canvas);
        GameObject kongregate = Obj("KongregateAPI");
        kongregate.AddComponent<KongregateAPI>();
        // The menu keeps a prefab made from the KongregateAPI object, not the object itself.
        menu.KongregateObjPrefab = Engine.MakePrefab(kongregate);
    }

    /// <summary>A blank sprite: art is not rebuilt.</summary>
    private static Sprite BlankSprite(string name)
    {
        // The sprite carries only a name.
        Sprite sprite = new Sprite();
        sprite.name = name;
        return sprite;
    }

    /// <summary>
    /// Returns 20 sprites numbered from 1. "Preview" gives "Preview1" to "Preview20", so index 0
    /// belongs to level 1.
    /// </summary>
    private static List<Sprite> SpritePerLevel(string prefix)
    {
        List<Sprite> sprites = new List<Sprite>();
        for (int i = 1; i <= 20; i++)
        {
            sprites.Add(BlankSprite(prefix + i));
        }
        return sprites;
    }

    private static void LevelSelect()
    {
        MenuAudio();

        GameObject canvas = Obj("Canvas");
        UiLevelsScript levels = canvas.AddComponent<UiLevelsScript>();
        levels.uiCanvas = Obj("UiCanvas", canvas);
        GameObject panels = Obj("Panels", levels.uiCanvas);
        levels.Panels = new List<GameObject>();
        // Two panels of ten level buttons each: panel p holds Level(p*10+1) to Level(p*10+10). For
        // example, p = 1 gives Level11 to Level20. Each button gets a child image named Letter.
        for (int p = 0; p < 2; p++)
        {
            GameObject panel = Obj("Panel" + (p + 1), panels);
            levels.Panels.Add(panel);
            for (int i = 1; i <= 10; i++)
            {
                Button level = Button("Level" + (p * 10 + i), panel);
                Add<Image>("Letter", level.gameObject);
            }
        }
        // One letter sprite per level, matching the 20 buttons above.
        levels.AvaLetters = SpritePerLevel("AvaLetter");
        levels.AvaFrame = BlankSprite("AvaFrame");
        // The page buttons are stored but get no handler here.
        levels.BackBtn = Button("BackBtn", levels.uiCanvas, "<");
        levels.NextBtn = Button("NextBtn", levels.uiCanvas, ">");
        Button("ReturnBtn", levels.uiCanvas, "Return", levels.ReturnBtnClicked);
        levels.canvasTest = Obj("CanvasTest", levels.uiCanvas);
        // The save and achievement reset buttons sit under CanvasTest, apart from the navigation
        // buttons.
        Button("DeleteSavesBtn", levels.canvasTest, "Delete saves", levels.DeleteSavesClick);
        Button("ResetAchievementsBtn", levels.canvasTest, "Reset achievements", levels.ResetAchievementsClick);
        Button("ResetBestScoreReportedBtn", levels.canvasTest, "Reset reported scores", levels.ResetBestScoreReported);
        levels.pleaseWaitText = Text("PleaseWaitText", canvas, "Please wait...").gameObject;
    }

    private static void LevelPreview()
    {
        MenuAudio();

        GameObject canvas = Obj("Canvas");
        UiPreviewScript preview = canvas.AddComponent<UiPreviewScript>();
        preview.imagesPreview = SpritePerLevel("Preview");
        preview.canvasElements = Obj("CanvasElements", canvas);
        GameObject elements = preview.canvasElements;
        // The round title text starts with a {0} placeholder.
        preview.roundNameText = Text("RoundNameText", elements, "ROUND {0}");
        Text("BestScoreLabel", elements, "Best score");
        preview.bestScoreText = Text("BestScoreText", elements);
        preview.previewImage = Add<Image>("PreviewImage", elements);
        preview.goBackSection = Obj("GoBackSection", elements);
        preview.StartBtn = Button("GoBtn", preview.goBackSection, "Go", preview.GoBtnClicked).gameObject;
        preview.ReturnBtn = Button("ReturnBtn", preview.goBackSection, "Return", preview.ReturnBtnClicked).gameObject;
        preview.signInBtn = Button("SignInBtn", elements, "Sign in", preview.GooglePlayBtnClicked).gameObject;
        // Inactive returns the object it is given, so the section can be stored and still receive
        // children, as the leaderboard button shows.
        preview.googlePlaySection = Inactive(Obj("GooglePlaySection", elements));
        Button("LeaderboardBtn", preview.googlePlaySection, "Leaderboard", preview.ShowLeaderboardBtnClicked);
        preview.infoSection = Obj("InfoSection", elements);
        preview.messageText = Text("MessageText", preview.infoSection);
        preview.okBtn = Button("OkBtn", preview.infoSection, "OK", preview.OkBtnClicked).gameObject;
        preview.internetConnectionSection = Inactive(Obj("InternetConnectionSection", elements));
        preview.internetConnectionText = Text("InternetConnectionText", preview.internetConnectionSection, "Checking internet connection...");
        // The waiting text and loading canvas sit directly under the canvas, outside
        // CanvasElements, and start inactive.
        preview.waitingText = Inactive(Text("WaitingText", canvas, "Please wait...").gameObject);
        preview.LoadingCanvas = Inactive(Obj("LoadingCanvas", canvas));
        Text("LoadingText", preview.LoadingCanvas, "Loading...");
    }

    private static void Achievements()
    {
        MenuAudio();

        GameObject canvas = Obj("Canvas");
        UiAchiementsScript achi = canvas.AddComponent<UiAchiementsScript>();
        achi.canvasElements = Obj("CanvasElements", canvas);
        GameObject elements = achi.canvasElements;

        achi.StatsAchiPanel = Obj("StatsAchiPanel", elements);
        achi.totalScoreText = Text("TotalScoreText", achi.StatsAchiPanel);
        achi.totalRotationText = Text("TotalRotationText", achi.StatsAchiPanel, "TOTAL\nROTATIONS\n{0}");
        achi.totalTimeText = Text("TotalTimeText", achi.StatsAchiPanel, "TOTAL\nTIME\n{0}");
        // Every achievement image starts in this grey.
        Color locked = new Color(0.3f, 0.3f, 0.3f);
        // Each of the five achievement images is wired to its own click handler.
        achi.practiceAchiImg = AchievementImage("PracticeAchi", achi.StatsAchiPanel, locked, achi.AchiPracticeClicked);
        achi.halfwayAchiImg = AchievementImage("HalfwayAchi", achi.StatsAchiPanel, locked, achi.AchiHalfwayClicked);
        achi.rotationAchiImg = AchievementImage("RotationAchi", achi.StatsAchiPanel, locked, achi.AchiRotationClicked);
        achi.finishAchiImg = AchievementImage("FinishAchi", achi.StatsAchiPanel, locked, achi.AchiFinishClicked);
        achi.scoreAchiImg = AchievementImage("ScoreAchi", achi.StatsAchiPanel, locked, achi.AchiScoreClicked);
        achi.achiDescriptionText = Text("AchiDescriptionText", achi.StatsAchiPanel);

        achi.GooglePlayPanel = Obj("GooglePlayPanel", elements);
        achi.signInBtn = Button("SignInBtn", achi.GooglePlayPanel, "Sign in", achi.GooglePlayBtnClicked).gameObject;
        achi.googlePlaySection = Obj("GooglePlaySection", achi.GooglePlayPanel);
        Button("ShowAchievementsBtn", achi.googlePlaySection, "Achievements", achi.ShowAchievementsClicked);
        Button("ShowLeaderboardsBtn", achi.googlePlaySection, "Leaderboards", achi.ShowLeaderboardsBtnClicked);
        Button("ShowGlobalLeaderboardBtn", achi.googlePlaySection, "Global leaderboard", achi.ShowGlobalLeaderboardBtnClicked);
        achi.internetConnectionSection = Obj("InternetConnectionSection", achi.GooglePlayPanel);
        achi.internetConnectionText = Text("InternetConnectionText", achi.internetConnectionSection, "Checking internet connection...");

        Button toggle = Button("GooglePlayToggleBtn", elements, "Google Play", achi.ToggleGooglePlaySection);
        achi.GooglePlayToggleOutlineEffect = toggle.gameObject.AddComponent<Outline>();
        // The toggle's outline exists from the start but is disabled.
        achi.GooglePlayToggleOutlineEffect.enabled = false;
        achi.infoSection = Obj("InfoSection", elements);
        achi.messageText = Text("MessageText", achi.infoSection);
        achi.okBtn = Button("OkBtn", achi.infoSection, "OK", achi.OkBtnClicked).gameObject;
        achi.returnBtnObj = Button("ReturnBtn", elements, "Return", achi.ReturnBtnClicked).gameObject;
        achi.waitingText = Inactive(Text("WaitingText", canvas, "Please wait...").gameObject);
    }

    /// <summary>An achievement's button, whose image is grey until the achievement is unlocked.</summary>
    private static Image AchievementImage(string name, GameObject parent, Color locked, UnityAction handler)
    {
        // With a null label the button's Image is the only visual set here; it is returned so its
        // colour can be changed.
        Image image = Button(name, parent, null, handler).GetComponent<Image>();
        image.color = locked;
        return image;
    }

    private static void Help()
    {
        MenuAudio();

        GameObject canvas = Obj("Canvas");
        UiHelpScript help = canvas.AddComponent<UiHelpScript>();
        help.uiCanvas = Obj("UiCanvas", canvas);
        // Panel order is controls, mobile controls, steppers, hazards. Only the mobile controls
        // panel starts inactive.
        help.Panels = new List<GameObject>
        {
            HelpPanel("PanelControls", help.uiCanvas, "Arrows walk; W, S, A, D turn the tile; F turns the camera"),
            Inactive(HelpPanel("PanelControlsMobile", help.uiCanvas, "Swipe to walk; tilt to turn the tile; double tap turns the camera")),
            HelpPanel("PanelSteppers", help.uiCanvas, "Some tiles turn one way only, slide, lift you or do not turn"),
            HelpPanel("PanelHazards", help.uiCanvas, "Avoid spikes, lasers, cannons and mines; reach the finish")
        };
        // The page buttons get no handler here, as in the level select scene.
        help.BackBtn = Button("BackBtn", help.uiCanvas, "<");
        help.NextBtn = Button("NextBtn", help.uiCanvas, ">");
        Button("ReturnBtn", help.uiCanvas, "Return", help.ReturnBtnClicked);
        help.pleaseWaitText = Text("PleaseWaitText", canvas, "Please wait...").gameObject;
    }

    /// <summary>
    /// Makes a panel with one child text named after it plus "Text"; for example, "PanelSteppers"
    /// gets "PanelSteppersText".
    /// </summary>
    private static GameObject HelpPanel(string name, GameObject parent, string text)
    {
        GameObject panel = Obj(name, parent);
        Text(name + "Text", panel, text);
        return panel;
    }
}
