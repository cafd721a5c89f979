/*
 * Static helpers that store boolean settings in PlayerPrefs as 1 and 0, with getters and setters
 * for control scheme, sound, music and tutorial. Each typed getter defaults to true when its key
 * was never written, and each setter writes to disk only when save is true.
 */
using UnityEngine;

public class PlayerPrefsManager : MonoBehaviour {
    public PlayerPrefsManager () {
    }

    public static void SetBool (string name, bool value) {
        PlayerPrefs.SetInt(name, value ? 1 : 0);
    }

    public static bool GetBool (string name) {
        // Any stored value other than 1 reads as false, and so does a missing key, since GetInt
        // then returns 0.
        return PlayerPrefs.GetInt(name) == 1;
    }

    public static bool GetBool (string name, bool defaultValue) {
        if (PlayerPrefs.HasKey(name)) {
            return GetBool(name);
        }
        return defaultValue;
    }

    public static void SetControlsAccelometer (bool set, bool save) {
        PlayerPrefsManager.SetBool("controlsAccelometer", set);

        if (save) {
            PlayerPrefs.Save();
        }
    }

    public static bool IfControlsAccelometer () {
        return PlayerPrefsManager.GetBool("controlsAccelometer", true);
    }

    /// <summary>
    /// Unlike the other setters, save defaults to true here.
    /// </summary>
    public static void SetSound (bool set, bool save = true) {
        PlayerPrefsManager.SetBool("sound", set);

        if (save) {
            PlayerPrefs.Save();
        }
    }

    public static bool IfSoundTurnOn () {
        return PlayerPrefsManager.GetBool("sound", true);
    }

    public static void SetMusic (bool set, bool save) {
        PlayerPrefsManager.SetBool("music", set);

        if (save) {
            PlayerPrefs.Save();
        }
    }

    public static bool IfMusicTurnOn () {
        return PlayerPrefsManager.GetBool("music", true);
    }

    public static void SetTutorial (bool set, bool save) {
        PlayerPrefsManager.SetBool("tutorial", set);

        if (save) {
            PlayerPrefs.Save();
        }
    }

    public static bool IfTutorialOn () {
        return PlayerPrefsManager.GetBool("tutorial", true);
    }

}
