/*
 * Plain class rather than a component, so Unity never calls its empty Start and Update.
 */
using UnityEngine;

public class BoardObject {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
