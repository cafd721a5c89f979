/*
 * Runs the main menu screen. Awake sets which objects are visible, keeps the screen awake and
 * applies the stored sound preference. Start plays a sun scale-in animation followed by a fade-in
 * of the play button. The navigation buttons go through MenuAudioSource's before/after helper,
 * which shows a wait message and then loads a scene. The options panel copies four preferences
 * into private fields when it opens, toggles those copies as buttons are clicked, and writes them
 * to PlayerPrefs only in ReturnOptionsBtnClicked. The Google Play option waits for an internet
 * check coroutine, and signing in hides the option buttons until AfterAuthentication runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.SceneManagement;

using UnityEngine.UI;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.Advertisements;

public class UiMenuScript : MonoBehaviour {

   
    public Image sunImage;

    public Image playImg;

    public GameObject PleaseWaitText;

    public Button playBtn;

    public GameObject backgroundButtonsCanvas;

    public GameObject optionsCanvas;

    public GameObject optionsButtons;

    public Text googlePlayPlatformText;

    public Button googlePlatformMessageBtn;

    public Button googlePlayButton;
  

    public Text controlsOptionText;
    public Text controlsOption;

    public Text tutorialOption;

    public Text soundOption;

    public Text googlePlayOption;

    public Button musicOptionBtn;

    public Button musicOptionBtn2;


    /// <summary>
    /// Working copies of the option settings, loaded in SetOptionTexts and persisted only by
    /// ReturnOptionsBtnClicked.
    /// </summary>
    private bool controlAccelometer;
    private bool tutorial;
    private bool sound;
    private bool music;


    public UiSoundButtonScript soundScript;

    public GameObject debugTest;

    public GameObject quitBtn;


    public GameObject KongregateObjPrefab;

    void Awake()
    {
        // Kongregate builds get an extra object spawned from the prefab before the menu is set up.
        if (Constants.KongregateVersion)
        {
              Instantiate(KongregateObjPrefab);
        }

        PleaseWaitText.SetActive(false);

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Applies the saved sound preference at startup so menu click sounds respect it before the
        // options panel is ever opened.
        AudioManager.TurnOnSounds(PlayerPrefsManager.IfSoundTurnOn());

        optionsCanvas.SetActive(false);

        // The sign-in message and its dismiss button stay hidden until GooglePlayBtnClicked or
        // AfterAuthentication shows them.
        googlePlatformMessageBtn.gameObject.SetActive(false);
        googlePlayPlatformText.gameObject.SetActive(false);

        if(!Constants.DebugMode)
            debugTest.SetActive(false);

        // The helper is given one callback that activates the options canvas and one that
        // deactivates it. In debug mode the helper is not called at all.
        if (!Constants.DebugMode)
            Utils.HideOnPcGameobjects(
                () =>
                {
                    optionsCanvas.SetActive(true);
                },
                () =>
                {
                    optionsCanvas.SetActive(false);
                }
            );

        quitBtn.SetActive(false);
    }

    void Start()
    {
        // Starts the intro chain: ShowUpSunImage runs first and starts ShowUpPlayBtn when it ends.
        StartCoroutine(ShowUpSunImage());

        googlePlatformMessageBtn.onClick.AddListener(GooglePlatformMessageBtnClicked);

        


        AdsScript.ShowBanner();
    }

    public void PlayBtnClicked()
    {
        // The first callback hides the menu and shows the wait text, and the second loads the
        // scene. When each one runs depends on MenuAudioSource.
        MenuAudioSource.Instance.StartCoroutineBeforeAfterBtnClick(
            () =>
            {
                ShowPleaseWaitText();
            },
            () =>
            {
                LevelManagement.LoadLevelsScene();
            }
        );
    }

    public void HelpBtnClicked()
    {
        MenuAudioSource.Instance.StartCoroutineBeforeAfterBtnClick(
            () =>
            {
                ShowPleaseWaitText();
            },
            () =>
            {
                LevelManagement.LoadHelpLevel();
            }
        );
    }

    public void AchiBtnClicked()
    {
        MenuAudioSource.Instance.StartCoroutineBeforeAfterBtnClick(
            () =>
            {
                ShowPleaseWaitText();
            },
            () =>
            {
                LevelManagement.LoadAchiLevel();
            }
        );

    }

    public void QuitBtnClicked()
    {
        // No before-callback, so quitting shows no wait text.
        MenuAudioSource.Instance.StartCoroutineBeforeAfterBtnClick(
            null,
            () =>
            {
                LevelManagement.ApplicationQuit();
            }
        );
    }

    public void OptionsBtnClicked()
    {
        // The canvas is activated before the texts are filled, so the internet-check coroutine
        // runs on an active object.
        optionsCanvas.SetActive(true);
        MenuAudioSource.Instance.PlayButtonClicked();
        SetOptionTexts();
    }

    private void ShowPleaseWaitText()
    {
        // Hides the menu buttons so a second button cannot be clicked while a scene loads.
        backgroundButtonsCanvas.SetActive(false);
        PleaseWaitText.SetActive(true);
    }

    #region Options

    private void SetOptionTexts()
    {
        controlAccelometer = PlayerPrefsManager.IfControlsAccelometer();
        tutorial = PlayerPrefsManager.IfTutorialOn();
        sound = PlayerPrefsManager.IfSoundTurnOn();
        music = PlayerPrefsManager.IfMusicTurnOn();

        SetControlsText();
        SetTutorialText();
        SetSoundText();
        SetMusicText();

        // The Google Play button stays disabled until AfterInternetCheck reports success. On
        // failure it stays disabled and shows the no-connection text.
        googlePlayButton.interactable = false;
        googlePlayOption.text = "Checking internet connection...";
        StartCoroutine(
            GoogleServiceManager.Instance.checkInternetConnection(
                AfterInternetCheck
            )
        );

    }

    /// <summary>
    /// Called by the internet-check coroutine. On success the label offers sign off or sign in,
    /// depending on the current authentication.
    /// </summary>
    void AfterInternetCheck(bool success)
    {
        if (success)
        {
            googlePlayButton.interactable = true;

            if (GoogleServiceManager.Instance.IsUserAuthenticated())
            {
                googlePlayOption.text = "Sign off";
            }
            else
            {
                googlePlayOption.text = "Sign in";
            }
        }
        else
        {
            googlePlayOption.text = "No internet connention";
        }
    }

    public void ControlsBtnClicked()
    {
    }

    public void TutorialBtnClicked()
    {
        MenuAudioSource.Instance.PlayButtonClicked();
        tutorial = !tutorial;
        SetTutorialText();
    }

    /// <summary>
    /// Toggling sound also enables or greys out the music buttons through SetSoundText. The audio
    /// itself changes only when the panel is closed.
    /// </summary>
    public void SoundBtnClicked()
    {
        MenuAudioSource.Instance.PlayButtonClicked();
        sound = !sound;
        SetSoundText();
        soundScript.ChangeSoundBtnSprite(sound);
        

    }

    /// <summary>
    /// Only the label changes here; the stored music value is written in ReturnOptionsBtnClicked.
    /// </summary>
    public void MusicBtnClicked()
    {
        MenuAudioSource.Instance.PlayButtonClicked();
        music = !music;
        SetMusicText();

    }

    public void GooglePlayBtnClicked()
    {
        MenuAudioSource.Instance.PlayButtonClicked();

        // Signed in: log out at once and offer sign-in. Otherwise hide the option buttons and show
        // a waiting message until AfterAuthentication is called.
        if (GoogleServiceManager.Instance.IsUserAuthenticated())
        {
            GoogleServiceManager.Instance.LogOut();

            googlePlayOption.text = "Sign in";
        }
        else
        {
            optionsButtons.SetActive(false);
            googlePlayPlatformText.text = "Signing in...\nPlease wait";
            googlePlayPlatformText.gameObject.SetActive(true);

            GoogleServiceManager.Instance.Authenticate(AfterAuthentication);
        }
    }


    /// <summary>
    /// Restores the option buttons. AfterAuthentication calls it directly on success; after a
    /// failure the user clicks it to dismiss the error.
    /// </summary>
    public void GooglePlatformMessageBtnClicked()
    {
        MenuAudioSource.Instance.PlayButtonClicked();

        googlePlatformMessageBtn.gameObject.SetActive(false);
        googlePlayPlatformText.gameObject.SetActive(false);
        optionsButtons.SetActive(true);
    }

    public void ReturnOptionsBtnClicked()
    {
        MenuAudioSource.Instance.PlayButtonClicked();

        optionsCanvas.SetActive(false);
        // All four values are written first, then saved to disk with a single PlayerPrefs.Save
        // call.
        PlayerPrefsManager.SetControlsAccelometer(controlAccelometer, false);
        PlayerPrefsManager.SetTutorial(tutorial, false);
        PlayerPrefsManager.SetSound(sound, false);
        PlayerPrefsManager.SetMusic(music, false);

        PlayerPrefs.Save();

        // Applies the new sound setting to AudioManager right after saving.
        if (sound)
        {
            AudioManager.TurnOnSounds(true);
        }
        else
        {
            AudioManager.TurnOnSounds(false);
        }



    }

    /// <summary>
    /// The dismiss button is shown first so a failed sign-in can be closed. On success
    /// GooglePlatformMessageBtnClicked hides it again immediately.
    /// </summary>
    public void AfterAuthentication(bool success)
    {
        print("AfterAuthentication");

        googlePlatformMessageBtn.gameObject.SetActive(true);

        if (success)
        {
            googlePlayOption.text = "Sign off";


            GooglePlatformMessageBtnClicked();
        }
        else
        {
            googlePlayPlatformText.text = "Failed to login";
        }
    }

    /// <summary>
    /// The controls label is fixed to "wsad" in grey and does not depend on controlAccelometer.
    /// </summary>
    void SetControlsText()
    {
        controlsOption.text = "wsad";
        controlsOption.color = new Color(0.8f, 0.8f, 0.8f);
        controlsOptionText.color = new Color(0.8f, 0.8f, 0.8f);
    }

    void SetTutorialText()
    {
        string tuto = "";
        if (tutorial)
        {
            tuto = "On";
        }
        else
        {
            tuto = "Off";
        }
        tutorialOption.text = tuto;
    }

    /// <summary>
    /// With sound off, both music buttons are disabled and their text greyed to 0.8. With sound on
    /// they are re-enabled and set to white (255/255f = 1).
    /// </summary>
    void SetSoundText()
    {
        string soundText;
        if (sound)
        {
            soundText = "On";

            musicOptionBtn.interactable = true;
            musicOptionBtn2.interactable = true;

            musicOptionBtn.GetComponentInChildren<Text>().color = new Color(255/255f, 255/255f, 255/255f);
            musicOptionBtn2.GetComponentInChildren<Text>().color = new Color(255 / 255f, 255 / 255f, 255 / 255f);
        }
        else
        {
            soundText = "Off";

            musicOptionBtn.interactable = false;
            musicOptionBtn2.interactable = false;

            musicOptionBtn.GetComponentInChildren<Text>().color = new Color(0.8f, 0.8f, 0.8f);
            musicOptionBtn2.GetComponentInChildren<Text>().color = new Color(0.8f, 0.8f, 0.8f);
        }

        soundOption.text = soundText;

        
    }

    void SetMusicText()
    {
        string musicText;

        if (music)
        {
            musicText = "On";
        }
        else
        {
            musicText = "Off";
        }

        // The music On/Off label is the child Text of musicOptionBtn2.
        musicOptionBtn2.GetComponentInChildren<Text>().text = musicText;
    }
    #endregion

    #region ShowUpAnimations

    /// <summary>
    /// Scales the sun from zero to full size over about one second of Time.time. Vector3.Lerp
    /// clamps t, so an elapsed of 1.03 on the last frame still gives scale 1. At elapsed 0.5 the
    /// scale is 0.5.
    /// </summary>
    IEnumerator ShowUpSunImage()
    {
        float startingTime = Time.time;
        Vector3 startingScale = new Vector3(0f, 0f, 0f);
        Vector3 endingScale = new Vector3(1f, 1f, 1f);

        float elapsed = 0f;
        while (elapsed < 1f)
        {
            // Yields before measuring, so the first scale change happens on the frame after the
            // coroutine starts.
            yield return null;
            elapsed = Time.time - startingTime;
            sunImage.transform.localScale = Vector3.Lerp(startingScale, endingScale, elapsed);
        }

        StartCoroutine(ShowUpPlayBtn());
    }

    /// <summary>
    /// Activates the play button with a fully transparent image, then lerps its alpha from 0 to 1
    /// over about one second. Color.Lerp clamps the overshoot on the last frame.
    /// </summary>
    IEnumerator ShowUpPlayBtn()
    {
        Color startColor = new Color(1f, 1f, 1f, 0f);
        Color endColor = new Color(1f, 1f, 1f, 1f);

        playImg.color = startColor;
        playBtn.gameObject.SetActive(true);

        float startingTime = Time.time;
        float elapsed = 0f;

        while (elapsed < 1f)
        {
            yield return null;
            elapsed = Time.time - startingTime;
            playImg.color = Color.Lerp(startColor, endColor, elapsed);
        }
    }

    #endregion

    



}
