/*
 * Plays the game's sound effects and background music from one object, reached through the static
 * Instance set in Awake. Awake adds sources beside the component's own: a second one for death and
 * success, one for button clicks and, when music is enabled, a looping soundtrack. The soundtrack
 * is picked at random from Resources/Soundtrack and fades in from silence. Footsteps and the
 * stepper share the first source, so starting one replaces the other's clip. The button helpers
 * play the click and can hold back a follow-up action until it has been heard.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    private AudioSource _audioSource;
    private AudioSource _additionalAudioSource;

    private AudioSource _backgroundAudioSource;
    private AudioSource _btnClickedSource;

    public AudioClip moveStepper;
    public AudioClip dead;
    public AudioClip success;
    public AudioClip wind;
    public AudioClip buttonClickClip;
    public AudioClip rocketDestroyClip;
    public List<AudioClip> cannonShotAudioClips = new List<AudioClip>();
    public List<AudioClip> walkSteps = new List<AudioClip>();
    public List<AudioClip> mineDetonationAudioClips = new List<AudioClip>();

    /// <summary>
    /// Index of the last footstep clip; Awake sets it to -1, which matches no index, so the first
    /// pick may use any clip.
    /// </summary>
    private int lastWalkClip = 1;

    private List<string> soundtracksList = new List<string>()
    {
        "Bamberg_-Bamberg-9819_hifi",
        "soundtrack_1_creepy",
        "The_Area-Tarantul-9398_hifi"
    };
  
    private void Awake()
    {
        lastWalkClip = -1;
        Instance = this;

        _audioSource = GetComponent<AudioSource>();
        _additionalAudioSource = gameObject.AddComponent<AudioSource>();
        _btnClickedSource = gameObject.AddComponent<AudioSource>();
        _btnClickedSource.clip = buttonClickClip;

        if (PlayerPrefsManager.IfMusicTurnOn())
        {
            _backgroundAudioSource = gameObject.AddComponent<AudioSource>();
            // The int overload of Random.Range excludes its upper bound, so every soundtrack index
            // from 0 to Count - 1 can be chosen.
            var audioClip = Resources.Load("Soundtrack/" + soundtracksList[Random.Range(0, soundtracksList.Count)]) as AudioClip;
            _backgroundAudioSource.clip = audioClip;
            _backgroundAudioSource.Play();
            _backgroundAudioSource.loop = true;
            _backgroundAudioSource.volume = 0f;
            StartCoroutine(IncreaseVolumeOverTime(_backgroundAudioSource));
        }
    }

    IEnumerator WindRandomPlay()
    {
        int secondsDelay = 0;
        while(true)
        {
            secondsDelay = Random.Range(5, 10);
            yield return new WaitForSeconds(secondsDelay);
            yield return null;
        }
    }

    /// <summary>
    /// Raises the volume by volumeChange per second, frame by frame; with the default 0.1 a source
    /// at 0 reaches 1 after about ten seconds. Clamp01 makes the volume land exactly on 1, which is
    /// what ends the loop.
    /// </summary>
    public static IEnumerator IncreaseVolumeOverTime(AudioSource audioSource, float volumeChange = 0.1f)
    {
        while (audioSource.volume != 1)
        {
            audioSource.volume = Mathf.Clamp01(audioSource.volume + volumeChange * Time.deltaTime);
            yield return null;
        }
    }

    public void PlayWalk()
    {
        // PlayDead drops this source to 0, so footsteps bring it back to half volume.
        _audioSource.volume = 0.5f;
        var walkClip = walkSteps[Random.Range(0, walkSteps.Count - 1)];
        StartCoroutine(PlayWalkClips(GetRandomWalkClip(), GetRandomWalkClip(), GetRandomWalkClip()));
    }

    /// <summary>
    /// Picks a footstep index other than the previous one: with four clips and a last pick of 2,
    /// the choice is among 0, 1 and 3.
    /// </summary>
    private AudioClip GetRandomWalkClip()
    {
        var audioClip = walkSteps[Random.Range(0, walkSteps.Count - 1)];
        int number = Random.Range(0, walkSteps.Count - 1);

        List<int> availableIndexes = new List<int>();
        for(int i = 0; i < walkSteps.Count; i++)
        {
            availableIndexes.Add(i);
        }

        availableIndexes.Remove(lastWalkClip);
        number = availableIndexes[Random.Range(0, availableIndexes.Count)];
        audioClip = walkSteps[number];

        lastWalkClip = number;

        return audioClip;
    }

    IEnumerator PlayWalkClips(AudioClip first, AudioClip second, AudioClip third)
    {
        _audioSource.clip = first;
        _audioSource.Play();
        // Each clip starts only after the previous one's full length has passed.
        yield return new WaitForSeconds(first.length);

        _audioSource.clip = second;
        _audioSource.Play();
        yield return new WaitForSeconds(second.length);

        _audioSource.clip = third;
        _audioSource.Play();
    }

    public void PlayRotate()
    {
    }

    public void PlayMoveStepper()
    {
        _audioSource.clip = moveStepper;
        _audioSource.Play();
    }

    /// <summary>
    /// Silences the shared source so a walk or stepper sound does not run over the death clip,
    /// which plays on the second source; the volume stays 0 until PlayWalk resets it.
    /// </summary>
    public void PlayDead()
    {
        _audioSource.Stop();
        _audioSource.volume = 0f;

        _additionalAudioSource.clip = dead;
        _additionalAudioSource.Play();
    }

    public void PlaySuccess()
    {
        _additionalAudioSource.clip = success;
        _additionalAudioSource.Play();
    }


    /// <summary>
    /// Blasts closer than 3 units always use clip 0; farther ones pick from index 1 to the last,
    /// since the int Random.Range excludes Count.
    /// </summary>
    public AudioClip GetOneOfMineExplodeClip(float dist)
    {
        if (dist < 3f)
        {
            return mineDetonationAudioClips[0];
        }
        else
        {
            var index = Random.Range(1, mineDetonationAudioClips.Count);
            var audioClip = mineDetonationAudioClips[index];
            return audioClip;
        }
    }

    public AudioClip GetOneOfCannonShotClip()
    {
        // The range starts at 1, so clip 0 of the list is never returned.
        var index = Random.Range(1, cannonShotAudioClips.Count);
        var audioClip = cannonShotAudioClips[index];
        return audioClip;
    }

    public static void TurnOnSounds(bool turnOn)
    {
        // Sets the global listener volume, which mutes or restores every source at once.
        var volume = turnOn ? 1 : 0;
        AudioListener.volume = volume;
    }

    #region button clicked
    public void PlayButtonClicked()
    {
        _btnClickedSource.Play();
    }

    public void StartCoroutineBeforeAfterBtnClick(System.Action before, System.Action after, bool waitFrameInsteadOfTime = false)
    {
        StartCoroutine(CoroutineBeforeAfterBtnClick(before, after, waitFrameInsteadOfTime));
    }

    /// <summary>
    /// Runs before, plays the click, waits one frame or the click's full length, then runs after,
    /// so the click has played out before after runs. Either action may be null.
    /// </summary>
    IEnumerator CoroutineBeforeAfterBtnClick(System.Action before, System.Action after, bool waitFrameInsteadOfTime)
    {
        if (before != null)
            before();

        PlayButtonClicked();
        if (waitFrameInsteadOfTime)
            yield return null;
        else
            yield return new WaitForSeconds(buttonClickClip.length);

        if (after != null)
            after();
    }
    #endregion
}
