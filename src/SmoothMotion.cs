using System;
using System.Collections.Generic;
using UnityEngine;

public class SmoothMotion : MonoBehaviour {

    public Transform outerRing;
    public Transform innerRing;
	float speed = 0.009f;

	void Awake(){
	}

	System.Collections.IEnumerator Move(){
		Vector3 _changeVector = new Vector3(0, 0.01f, 0);
		Vector3 _endPosition = outerRing.localPosition + _changeVector;
		Vector3 _endPositionInner = innerRing.localPosition - _changeVector;

		yield return new WaitForSeconds(UnityEngine.Random.Range(0f,2f));

		while(outerRing.localPosition != _endPosition){
			float step = speed * Time.deltaTime;
			outerRing.localPosition = Vector3.MoveTowards(outerRing.localPosition, _endPosition, step); 
			innerRing.localPosition = Vector3.MoveTowards(innerRing.localPosition, _endPositionInner, step);
			yield return null;
		}

		yield return null;
		_changeVector = 2*-_changeVector;
		while(true){
			_endPosition = outerRing.localPosition + _changeVector;
			_endPositionInner = innerRing.localPosition - _changeVector;
			while(outerRing.localPosition != _endPosition){
				float step = speed * Time.deltaTime;
				outerRing.localPosition = Vector3.MoveTowards(outerRing.localPosition, _endPosition, step); 
				innerRing.localPosition = Vector3.MoveTowards(innerRing.localPosition, _endPositionInner, step);
				yield return null;
			}
			yield return null;
			_changeVector = -_changeVector;
		}
	}


	void OnDisable(){
		outerRing.localPosition = Vector3.zero;
		innerRing.localPosition = Vector3.zero;

	}

	void OnEnable(){
		StartCoroutine( Move());
	}
}
