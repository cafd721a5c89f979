/*
 * Empty behaviour: its Start and Update do nothing, so attaching it has no effect.
 */
using UnityEngine;

public class PlayerMotor : MonoBehaviour {

	void Start () {
	
	}

	void Update () {
	
	}
}
