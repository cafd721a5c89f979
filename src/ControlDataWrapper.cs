/*
 * Holds the control state that an input reader fills in: the chosen direction, the stepper to
 * rotate, a rotation offset, and a flag that BeforeRotation clears while a rotation runs.
 */
using UnityEngine;

public class ControlDataWrapper {

	/// <summary>
	/// up through left are 0 to 3, so adding the offset and taking the remainder by 4 picks the
	/// rotation.
	/// </summary>
	public enum AcceDirection { none = -1, up, right, down, left};
	public enum SwipeDirection { none = 0, up, down, left, right};
	public GameObject stepper;
	public AcceDirection acceDirection;
	public SwipeDirection swipeDirection;
	public int stepperRotationModificator;
    private int _rotateCounter;
    public float _rayUp = 0.3f;
    public float _rayRight = 0.7f;
    public bool enableControl = true;
    public int RotateCounter {
        get {
            return _rotateCounter;
        }
        set {
            _rotateCounter = value;
        }
    }

    public void BeforeRotation() {
        _rotateCounter++;
        enableControl = false;
    }

}
