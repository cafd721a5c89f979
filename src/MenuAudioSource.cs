/*
 * Plays a button-click sound and orders actions around it: before runs at once, and after runs
 * once the clip's length has passed. Awake registers the latest instance as the static singleton
 * that the coroutine uses.
 */
using UnityEngine;
using System.Collections;

public class MenuAudioSource : MonoBehaviour {
    public AudioSource audioSource;
    public AudioClip audioClip;

    static MenuAudioSource instance = null;
    public static MenuAudioSource Instance {
        get {
            return instance;
        }
    }

    void Awake() {
        instance = this;
    }

    public void PlayButtonClicked() {
        audioSource.Play();
    }

    public void StartCoroutineBeforeAfterBtnClick( System.Action before, System.Action after ) {
        StartCoroutine(CoroutineBeforeAfterBtnClick(before, after));
    }

    IEnumerator CoroutineBeforeAfterBtnClick( System.Action before, System.Action after ) {
        if ( before != null ) {
            before();
        }
        Instance.PlayButtonClicked();
        // The wait uses audioClip's length, which is separate from whatever clip audioSource
        // plays.
        yield return new WaitForSeconds( Instance.audioClip.length );
        if ( after != null ) {
            after();
        }
    }
}
