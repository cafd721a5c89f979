/*
 * Moves a rigidbody back and forth along a fixed offset at constant speed, reversing each time it
 * reaches the end point. The offset is read in Awake, so later changes to the distance fields do
 * nothing.
 */
using UnityEngine;
using System.Collections;

public class MoveObject : MonoBehaviour {
	public float speed;
	public float xDistance;
	public float yDistance;
	public float zDistance;
	private Vector3 _endPosition;
	private Vector3 _changeVector;
	private Rigidbody _rigidbody;

	void Awake () {
		_rigidbody = GetComponent<Rigidbody>();
		_changeVector = new Vector3(xDistance, yDistance, zDistance);
		_endPosition = _rigidbody.position + _changeVector;
	}

	IEnumerator Move () {
		while (true) {
			do {
				float step = speed * Time.deltaTime;
				_rigidbody.position = Vector3.MoveTowards(_rigidbody.position, _endPosition, step);
				yield return null;
			} while(_rigidbody.position != _endPosition);
			_changeVector = -_changeVector;
			// The new end is computed from the point reached: with offset (2,0,0) from x=0 it goes
			// to 2, then back to 0.
			_endPosition = _rigidbody.position + _changeVector;
		}
	}

	void OnEnable () {
		StartCoroutine(Move());
	}

}
