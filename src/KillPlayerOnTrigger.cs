/*
 * Calls the level manager's kill routine whenever an object tagged Player enters this object's
 * trigger collider.
 */
using UnityEngine;

public class KillPlayerOnTrigger : MonoBehaviour {
    public KillPlayerOnTrigger() {
    }

    void OnTriggerEnter( Collider other ) {
        if ( other.gameObject.CompareTag( "Player" ) ) {
            LevelManagement.Instance.GetKilled();
        }
    }
}
