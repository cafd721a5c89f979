/*
 * Unlocks the Practice makes perfect achievement when the player enters the trigger. The tutorial
 * turns its object on at the start of the board, beside a TutorialTrigger with the last message.
 */
using UnityEngine;

public class UnlockPracticeMakesPerfectOnTrigger : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            AchievementsManager.UnlockPracticeMakesPerfect();
        }
    }
}
