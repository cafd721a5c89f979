/*
 * Animates three rings on a stepper: while idle they spin at 150 degrees per second. BeforeMove
 * stops that and turns all three rings toward the player. AfterLeave waits briefly, eases them
 * back to rest angles and resumes spinning. BeforeMove and AfterLeave override members of
 * IStepperBehaviour.
 */
using UnityEngine;
using System.Collections;

public class RotateThreeRings : IStepperBehaviour {
	public Transform outerRing;
	public Transform middleRing;
	public Transform innerRing;
	Transform _transform;
	float speed = 150;

	void Awake () {
		_transform = transform;
	}

	IEnumerator Rotate () {
		while (true) {
			Space relativeTo = Space.Self;
			outerRing.Rotate(speed * Time.deltaTime, 0, 0, relativeTo);
			middleRing.Rotate(0, speed * Time.deltaTime, 0, relativeTo);
			innerRing.Rotate(0, speed * Time.deltaTime, 0, relativeTo);

			yield return null;
		}
	}

	/// <summary>
	/// The target is the player's rotation with a 90-degree X turn, multiplied by the inverse of
	/// this object's rotation so it can be used as a local rotation; the factor 3 makes the turn
	/// take about a third of a second.
	/// </summary>
	IEnumerator RotateTowardsChar () {
		float elapsedSinceAdjust = 0f;
		float startTime = Time.time;
		Quaternion rotEnd = ControlHandler.Instance.PlayerTrans.rotation * Quaternion.Euler(90, 0, 0);
		rotEnd = Quaternion.Inverse(_transform.rotation) * rotEnd;

		Quaternion outNormal = outerRing.transform.localRotation;
		Quaternion middleNormal = middleRing.transform.localRotation;
		Quaternion innerNormal = innerRing.transform.localRotation;

		while (elapsedSinceAdjust < 1f) {
			elapsedSinceAdjust = (Time.time - startTime) * 3;
			// Lerp clamps progress, so the final frame lands exactly on rotEnd.
			outerRing.transform.localRotation = Quaternion.Lerp(outNormal, rotEnd, elapsedSinceAdjust);
			middleRing.transform.localRotation = Quaternion.Lerp(middleNormal, rotEnd, elapsedSinceAdjust);
			innerRing.transform.localRotation = Quaternion.Lerp(innerNormal, rotEnd, elapsedSinceAdjust);
			yield return null;
		}
	}

	IEnumerator BackToNormal () {
		// The pause lets the rings stay turned briefly after the player leaves; the ease back then
		// takes about one second.
		yield return new WaitForSeconds(0.4f);
		float elapsedSinceStart = 0;
		float startTime = Time.time;

		Quaternion outNormal = Quaternion.Euler(0, 0, 0);
		Quaternion middleNormal = Quaternion.Euler(90, 0, 0);
		Quaternion innerNormal = Quaternion.Euler(0, 90, 0);
		Quaternion outStartRot = outerRing.localRotation;
		Quaternion midStartRot = middleRing.localRotation;
		Quaternion inStartRot = innerRing.localRotation;
		while (elapsedSinceStart < 1f) {
			elapsedSinceStart = (Time.time - startTime);
			outerRing.localRotation = Quaternion.Lerp(outStartRot, outNormal, elapsedSinceStart);
			middleRing.localRotation = Quaternion.Lerp(midStartRot, middleNormal, elapsedSinceStart);
			innerRing.localRotation = Quaternion.Lerp(inStartRot, innerNormal, elapsedSinceStart);
			yield return null;
		}
		// Spinning resumes only after the rings are back at rest.
		StartCoroutine(Rotate());
	}

    public void StopRotating () {
    }

	void OnEnable () {
		StartCoroutine(Rotate());
	}

    public override void BeforeMove () {
        // Stopping every coroutine ends the spin and any BackToNormal still running, so the two
        // animations never overlap.
        StopAllCoroutines();
        StartCoroutine(RotateTowardsChar());
    }

	public override void AfterLeave () {
		StartCoroutine(BackToNormal());
	}
}
