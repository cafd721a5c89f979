/*
 * Keyboard control loop that turns W, A, S and D into a direction, adds the stepper's rotation
 * offset and asks RotateHandler to roll the stepper that way. Every frame it checks enableControl,
 * which BeforeRotation clears, so no new rotation starts until the flag is set again.
 */
using UnityEngine;
using System.Collections;

public class NormalControl : AbstractControl {
	ControlDataWrapper _cdw;

	public NormalControl (ControlDataWrapper cdw) {
		_cdw = cdw;
	}

	public override IEnumerator CheckInputs () {
		while (true) {
            if (_cdw.enableControl) {
                if (Input.GetKey(KeyCode.W)) {
                    _cdw.acceDirection = ControlDataWrapper.AcceDirection.up;
                } else if (Input.GetKey(KeyCode.S)) {
                    _cdw.acceDirection = ControlDataWrapper.AcceDirection.down;
                } else if (Input.GetKey(KeyCode.A)) {
                    _cdw.acceDirection = ControlDataWrapper.AcceDirection.left;
                } else if (Input.GetKey(KeyCode.D)) {
                    _cdw.acceDirection = ControlDataWrapper.AcceDirection.right;
                }
                // The direction is not cleared here after use.
                if (_cdw.acceDirection != ControlDataWrapper.AcceDirection.none) {
                    // With up 0, right 1, down 2 and left 3, the offset shifts the choice: right
                    // (1) with an offset of 2 gives 3 and rotates left. A negative sum leaves a
                    // negative remainder that matches no branch.
                    int rotate = (int) _cdw.acceDirection + _cdw.stepperRotationModificator;
                    // Called first so the counter grows and input is locked before the rotation
                    // starts.
                    _cdw.BeforeRotation();
                    if (rotate % 4 == 0) {
                        RotateHandler.Instance.RotateUp(_cdw.stepper);
                    }
                    else if (rotate % 4 == 1) {
                        RotateHandler.Instance.RotateRight(_cdw.stepper);
                    }
                    else if (rotate % 4 == 2) {
                        RotateHandler.Instance.RotateDown(_cdw.stepper);
                    }
                    else if (rotate % 4 == 3) {
                        RotateHandler.Instance.RotateLeft(_cdw.stepper);
                    }
                }
            }
            yield return null;
		}
	}
}
