/*
 * Spins this transform continuously by xRotate, yRotate and zRotate degrees per second about its
 * local axes, starting from OnEnable.
 */
using UnityEngine;
using System.Collections;

public class RotateObject : MonoBehaviour {
	public float xRotate;
	public float yRotate;
	public float zRotate;
	private Transform _transform;
	void Awake () {
		_transform = transform;
	}

	IEnumerator Rotate () {
		while (true) {
			_transform.Rotate(new Vector3(xRotate * Time.deltaTime , yRotate * Time.deltaTime , zRotate * Time.deltaTime));
			yield return null;
		}
	}

	void OnEnable () {
		StartCoroutine(Rotate());
	}



}
