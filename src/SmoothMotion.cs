/*
 * Makes two rings bob in opposite vertical directions. OnEnable starts Move, which waits a random
 * 0 to 2 seconds, eases the outer ring up and the inner ring down by 0.01, then swings both back
 * and forth by 0.02 per leg without end. OnDisable snaps both rings back to zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SmoothMotion : MonoBehaviour {

    public Transform outerRing;
    public Transform innerRing;
	/// <summary>
	/// Units per second, so a 0.02 leg takes about 2.2 seconds.
	/// </summary>
	float speed = 0.009f;

	void Awake(){
	}

	System.Collections.IEnumerator Move(){
		Vector3 changeVector = new Vector3(0, 0.01f, 0);
		Vector3 endPosition = outerRing.localPosition + changeVector;
		Vector3 endPositionInner = innerRing.localPosition - changeVector;

		yield return new WaitForSeconds(UnityEngine.Random.Range(0f,2f));

		while(outerRing.localPosition != endPosition){
			float step = speed * Time.deltaTime;
			outerRing.localPosition = Vector3.MoveTowards(outerRing.localPosition, endPosition, step); 
			innerRing.localPosition = Vector3.MoveTowards(innerRing.localPosition, endPositionInner, step);
			yield return null;
		}

		yield return null;
		// Doubles and flips the step: the outer ring goes from 0.01 to -0.01, then back to 0.01,
		// while the inner ring mirrors it.
		changeVector = 2*-changeVector;
		while(true){
			endPosition = outerRing.localPosition + changeVector;
			endPositionInner = innerRing.localPosition - changeVector;
			// MoveTowards never overshoots, so the loop ends once the outer ring lands exactly on
			// its target.
			while(outerRing.localPosition != endPosition){
				float step = speed * Time.deltaTime;
				outerRing.localPosition = Vector3.MoveTowards(outerRing.localPosition, endPosition, step); 
				innerRing.localPosition = Vector3.MoveTowards(innerRing.localPosition, endPositionInner, step);
				yield return null;
			}
			yield return null;
			changeVector = -changeVector;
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
