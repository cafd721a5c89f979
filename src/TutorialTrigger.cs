/*
 * Tells the tutorial handler to show a message on first entry, then removes itself.
 */
using UnityEngine;

public class TutorialTrigger : MonoBehaviour
{
    
    void Start ()
	{
	}
	
	void Update ()
	{
		
	}

	void OnTriggerEnter(Collider other)
	{
		ControlHandlerTutorial.Instance.ShowMessage = true;
		Destroy(this);
	}
}
