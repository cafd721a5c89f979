/*
 * Draws a laser from this object along its forward axis every frame and acts on what it hits: the
 * player is killed and objects tagged Destroyable are blown up. The loop starts in OnEnable.
 */
using UnityEngine;
using System.Collections;

public class LaserHandler : MonoBehaviour {

	LineRenderer _line;

	public float laserLength = 2f;

	void Start () {
	
		_line = GetComponent<LineRenderer>();
		_line.useWorldSpace = true;
	}

	IEnumerator HandleLaser () {
		while (true) {
			Ray ray = new Ray(transform.position, transform.forward);

			// _line is set in Start, which runs after OnEnable, so the first frame can skip
			// drawing.
			if (_line != null) {
				_line.SetPosition(0, ray.origin);

				RaycastHit hit;
				if (Physics.Raycast(ray, out hit, laserLength)) {
					_line.SetPosition(1, hit.point);
					Transform hitTransform = hit.collider.transform;
					if (hitTransform.CompareTag("Player")) {
						LevelManagement.Instance.GetKilled();
					} else if (hitTransform.CompareTag("Destroyable")) {
						// Every object tagged Destroyable is expected to carry
						// KillPlayerOnTriggerDesObj.
						hitTransform.GetComponent<KillPlayerOnTriggerDesObj>().StartDissapearingCoroutine();
					}
				} else {
					_line.SetPosition(1, ray.GetPoint(laserLength));
				}
			}
			yield return null;
		}
	}

	void OnEnable () {
		StartCoroutine(HandleLaser());
	}
}
