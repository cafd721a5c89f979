/*
 * Deactivates the object named CompasCamera on wake. GameObject.Find only finds it if it is
 * present and active.
 */
using UnityEngine;

public class HideCompas : MonoBehaviour
{
    void Awake()
    {
        GameObject.Find("CompasCamera").SetActive(false);
    }
}
