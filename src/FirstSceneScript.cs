/*
 * Keeps the device screen from sleeping from the moment this object wakes.
 */
using UnityEngine;

public class FirstSceneScript : MonoBehaviour
{
    void Awake()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
}
