// The menu scenes, built with the objects, names and fields their scripts read.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>A MenuAudioSource with its click source and clip, as every menu scene has.</summary>
    private static void MenuAudio()
    {
        MenuAudioSource menuAudio = Add<MenuAudioSource>("MenuAudioSource");
        menuAudio.audioSource = Audio(menuAudio.gameObject, "buttonClick");
        menuAudio.audioClip = menuAudio.audioSource.clip;
    }

    private static void MainMenu()
    {
        Add<FirstSceneScript>("FirstSceneScript");
        Add<AdsScript>("AdsScript");
        MenuAudio();

        GameObject canvas = Obj("Canvas");
        UiMenuScript menu = canvas.AddComponent<UiMenuScript>();
        menu.sunImage = Add<Image>("Sun", canvas);
        menu.playBtn = Button("PlayBtn", canvas);
        menu.playImg = menu.playBtn.GetComponent<Image>();
        Inactive(menu.playBtn.gameObject);

        menu.backgroundButtonsCanvas = Obj("BackgroundButtonsCanvas", canvas);
        Button("HelpBtn", menu.backgroundButtonsCanvas, "Help");
        Button("AchievementsBtn", menu.backgroundButtonsCanvas, "Achievements");
        Button("OptionsBtn", menu.backgroundButtonsCanvas, "Options");
        menu.quitBtn = Button("QuitBtn", menu.backgroundButtonsCanvas, "Quit").gameObject;
        UiSoundButtonScript sound = Add<UiSoundButtonScript>("SoundIcon", menu.backgroundButtonsCanvas);
        sound.SoundBtn = sound.gameObject.AddComponent<Button>();
        sound.SoundImg = sound.gameObject.AddComponent<Image>();
        Fill(sound);
        menu.soundScript = sound;
        menu.PleaseWaitText = Text("PleaseWaitText", canvas, "Please wait...").gameObject;

        menu.optionsCanvas = Obj("OptionsCanvas", canvas);
        menu.optionsButtons = Obj("OptionsButtons", menu.optionsCanvas);
        menu.controlsOptionText = Button("ControlsBtn", menu.optionsButtons, "Controls").GetComponentInChildren<Text>();
        menu.controlsOption = Text("ControlsOption", menu.optionsButtons);
        Button("TutorialBtn", menu.optionsButtons, "Tutorial");
        menu.tutorialOption = Text("TutorialOption", menu.optionsButtons);
        Button("SoundBtn", menu.optionsButtons, "Sound");
        menu.soundOption = Text("SoundOption", menu.optionsButtons);
        menu.musicOptionBtn = Button("MusicBtn", menu.optionsButtons, "Music");
        menu.musicOptionBtn2 = Button("MusicOptionBtn", menu.optionsButtons, "On");
        menu.googlePlayButton = Button("GooglePlayBtn", menu.optionsButtons, "Google Play");
        menu.googlePlayOption = Text("GooglePlayOption", menu.optionsButtons);
        Button("ReturnBtn", menu.optionsButtons, "Return");
        menu.googlePlayPlatformText = Text("GooglePlayPlatformText", menu.optionsCanvas);
        menu.googlePlatformMessageBtn = Button("GooglePlatformMessageBtn", menu.optionsCanvas, "OK");

        menu.debugTest = Obj("DebugTest", canvas);
        GameObject kongregate = Obj("KongregateAPI");
        kongregate.AddComponent<KongregateAPI>();
        menu.KongregateObjPrefab = Engine.MakePrefab(kongregate);
    }

    private static void LevelSelect()
    {
        MenuAudio();
    }

    private static void LevelPreview()
    {
        MenuAudio();
    }

    private static void Achievements()
    {
        MenuAudio();
    }

    private static void Help()
    {
        MenuAudio();
    }
}
