/*
 * Singleton that rolls the player a quarter turn about one axis while carrying a stepper along. A
 * Rotate call parents the stepper to the player, records start and target rotations and starts a
 * coroutine that interpolates the player's rotation; when it ends, the stepper is unparented and
 * control goes back to ControlHandler. Only one rotation's state is kept, so a new call during a
 * rotation overwrites it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RotateHandler : MonoBehaviour {
	
	float rotateStartingTime;
	/// <summary>
	/// Multiplied by elapsed seconds to give progress from 0 to 1; Utils derives it from the rotate
	/// time constant.
	/// </summary>
	float rotateTimeModifier;
	GameObject _player;
	GameObject _stepper;
	Quaternion startingStepperRot;
	Quaternion endingStepperRot;

    private static RotateHandler instance;

    public static RotateHandler Instance {
        get {
            return instance;
        }
    }

	void Awake () {
        instance = this;
		_player = GameObject.FindGameObjectWithTag("Player");
		rotateTimeModifier = Utils.GetTimeMultiplayer(Constants.RotateTimeInSeconds);
	}

	void Start () {
	
	}

	void InitializeRotate (GameObject stepper) {
		_stepper = stepper;
		stepper.transform.parent = _player.transform;
		rotateStartingTime = Time.time;
		startingStepperRot = _player.transform.rotation;
		// Starts as a copy of the current rotation; each Rotate method then multiplies its quarter
		// turn onto it.
		endingStepperRot = Quaternion.Euler(_player.transform.rotation.eulerAngles);
		StartCoroutine(ConductRotation());
	}

    public void RotateUp (GameObject stepper) {
		// The target is changed after the coroutine has started, which works because the coroutine
		// yields before its first read of endingStepperRot.
		InitializeRotate(stepper);
        // Multiplying on the right turns about the player's local X axis.
        endingStepperRot *= Quaternion.Euler(90, 0, 0);
	}

	public void RotateDown (GameObject stepper) {
		InitializeRotate(stepper);
        endingStepperRot *= Quaternion.Euler(-90, 0, 0);
	}

	public void RotateLeft (GameObject stepper) {
		InitializeRotate(stepper);
        // Left and right turn about the player's local Z axis.
        endingStepperRot *= Quaternion.Euler(0, 0, 90);
	}

	public void RotateRight (GameObject stepper) {
		InitializeRotate(stepper);
        endingStepperRot *= Quaternion.Euler(0, 0, -90);
	}

	IEnumerator ConductRotation () {
		float elapsedSinceRotate = 0;
		while (elapsedSinceRotate < 1) {
			yield return null;
			elapsedSinceRotate = (Time.time - rotateStartingTime) * rotateTimeModifier;
			// Lerp clamps progress, so the last step lands exactly on the target even when
			// progress passes 1.
			_player.transform.rotation = Quaternion.Lerp(startingStepperRot, endingStepperRot, elapsedSinceRotate);
		}
		FinishRotation();
	}

	void FinishRotation () {
		_stepper.transform.parent = null;
        ControlHandler.Instance.StartCheckingControls();
		ControlHandler.Instance.AcceDirection = AcceDirections.none;
	}

	void PrintStepperRotationDebug () {
		Debug.Log("Local rotation : " + Mathf.Round(_stepper.transform.localRotation.eulerAngles.x) + " ," + Mathf.Round(_stepper.transform.localRotation.eulerAngles.y) + " ,"+ Mathf.Round(_stepper.transform.localRotation.eulerAngles.z));
	}


}
