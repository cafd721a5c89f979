/*
 * A trigger hazard that kills the player on contact and then destroys itself with an explosion
 * effect and a sound chosen by distance to the player. LaserHandler also calls
 * StartDissapearingCoroutine directly. DissapearUsingScale is a coroutine variant that keeps the
 * renderer on and removes the object at once.
 */
using UnityEngine;
using System.Collections;

public class KillPlayerOnTriggerDesObj : MonoBehaviour, IScaleDissaperable {
    /// <summary>
    /// Both are cached in Awake and must exist on the same object.
    /// </summary>
    Collider _collider;
    Renderer _renderer;

    void Awake() {
		_collider = GetComponent<Collider>();
		_renderer = GetComponent<Renderer>();
	}

	void OnTriggerEnter (Collider other) {
		if (other.gameObject.CompareTag("Player")) {
			LevelManagement.Instance.GetKilled();
		}
		// This runs for any entering collider, not only the player.
		StartDissapearingCoroutine();
	}

	public void StartDissapearingCoroutine () {
		// Disabling the collider stops repeated triggers, and hiding the renderer leaves the
		// object alive only so its AudioSource can play before the delayed Destroy.
		_collider.enabled = false;
		_renderer.enabled = false;
		// The offset (0, 0.4, 0) is turned by a 90-degree X rotation and then by the object's
		// rotation, which places the explosion 0.4 units along the object's local forward axis.
		Vector3 pos = this.transform.position + this.transform.rotation * Quaternion.Euler(new Vector3(90, 0, 0)) * new Vector3(0, 0.4f, 0);
		GameObject exp = (GameObject)Instantiate(LevelManagement.Instance.Detonator, pos, this.transform.rotation);
		Detonator dTemp = (Detonator)exp.GetComponent("Detonator");
        dTemp.detail = 0.5f;
        dTemp.size = 2;

        dTemp.forceAndVelocity = new Vector3(50, 50, 50);
        // The explosion is removed after 5 seconds and this object after 2, so the sound has up to
        // 2 seconds to play.
        Destroy(exp, 5);
		float distToPlayer = Vector3.Distance(transform.position, ControlHandler.Instance.PlayerTrans.position);
		GetComponent<AudioSource>().clip = AudioManager.Instance.GetOneOfMineExplodeClip(distToPlayer);
		GetComponent<AudioSource>().Play();
		Destroy(this.gameObject, 2);
	}



    /// <summary>
    /// Unlike StartDissapearingCoroutine, it lets the detonator create its own force and destroys
    /// this object without delay; the single yield only makes it usable as a coroutine.
    /// </summary>
    public IEnumerator DissapearUsingScale() {
        _collider.enabled = false;
		Vector3 pos = this.transform.position + this.transform.rotation * Quaternion.Euler(new Vector3(90, 0, 0)) * new Vector3(0, 0.4f, 0);
        Quaternion rot = this.transform.rotation * Quaternion.Euler(new Vector3(90, 0, 0));
        print(rot.eulerAngles);
        print(pos);
		GameObject exp = (GameObject)Instantiate(LevelManagement.Instance.Detonator, pos, this.transform.rotation);
		Detonator dTemp = (Detonator)exp.GetComponent("Detonator");
        dTemp.detail = 1;
        dTemp.size = 2;
        dTemp.autoCreateForce = true;
        Destroy(exp, 5);
		float distToPlayer = Vector3.Distance(transform.position, ControlHandler.Instance.PlayerTrans.position);
		GetComponent<AudioSource>().clip = AudioManager.Instance.GetOneOfMineExplodeClip(distToPlayer);
		GetComponent<AudioSource>().Play();
        Destroy(this.gameObject);
        yield return null;
    }
}
