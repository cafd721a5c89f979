/*
 * Turns a swipe direction into one step onto a neighbouring stepper. Each Move method passes its
 * own offset and heading to CheckNeighborhoodForStepper. That method first casts a barrier ray
 * from the player along the heading, then casts an upward ray from beside the current stepper to
 * find the next one, both in the player's rotated frame. On success it swaps stepper behaviours,
 * turns input off, starts ConductMove on ControlHandler and switches the rotate controller.
 * ConductMove turns input back on after one unit of travel.
 */
using UnityEngine;
using System.Collections;

public class NormalMove : AbstractMoveControl
{

    public NormalMove()
        : base()
    {
    }
       
    public override void MoveUp()
    {
        // Each offset has 0.75 along its heading, -0.25 down and 0.25 to one side, and is rotated
        // by the player's rotation before use.
        CheckNeighborhoodForStepper(new Vector3(0.25f, -0.25f, 0.75f), Vector3.forward);
    }

    public override void MoveDown()
    {
        CheckNeighborhoodForStepper(new Vector3(-0.25f, -0.25f, -0.75f), Vector3.back);  
    }

    public override void MoveLeft()
    {
        CheckNeighborhoodForStepper(new Vector3(-0.75f, -0.25f, 0.25f), Vector3.left);
    }

    public override void MoveRight()
    {
        CheckNeighborhoodForStepper(new Vector3(0.75f, -0.25f, -0.25f), Vector3.right);
    }

    /// <summary>
    /// Example with identity rotation and the stepper at the origin: MoveUp casts the second ray
    /// from (0.25, -0.25, 0.75) straight up along +Y. The model's facing is set to the heading at
    /// the end, whether or not a step happened.
    /// </summary>
    private void CheckNeighborhoodForStepper(Vector3 rayDirection, Vector3 headingDirection)
    {
		ControlHandler ch = ControlHandler.Instance;

		Vector3 checkingRayOrigin = ch.PlayerTrans.position;
		checkingRayOrigin = checkingRayOrigin + ch.PlayerTrans.rotation * new Vector3 (0f, 0.2f, 0f);
		Ray checkingRay = new Ray ();
		checkingRay.origin = checkingRayOrigin;
		// Heading direction: multiple to rotation of starting direction
		checkingRay.direction = ch.PlayerTrans.rotation * headingDirection;
        bool noBarrier = !Utils.CheckIfBarrierOnTheWay(checkingRay);
        //Check if there is barrier on the way
        if (noBarrier)
		{
					// Merge direction of middle of stepper and rayFromCenter
				Vector3 rayStart = ch.StepperTrans.position;
				// Transform direction to local position of camera (because direciton can only be relative)
				rayStart = rayStart + ch.PlayerTrans.rotation * rayDirection;
							
				// Try to find new stepper
				Ray finalRay = new Ray();
				// Starting position
				finalRay.origin = rayStart;
				// Local transform of camera (up from starting position)
				finalRay.direction = ch.PlayerTrans.rotation * Vector3.up;
							
				IStepperBehaviour newBeh = null;
							
				// Management of finding of next behaviour
				Transform newStepper = Utils.RaycastForStepper(finalRay, headingDirection, ref newBeh);
							// Found new one
				if(newStepper != null)
				{
					// The old behaviour gets AfterLeave before the new one gets BeforeMove and
					// replaces it. If the new stepper has no behaviour, the reference stays null.
					ch.CheckPreviousStepper();
					if(newBeh != null)
					{
                        newBeh.BeforeMove();
                        ch.StepperBehaviour = newBeh;
					}

					// The next step uses StepperTrans as the origin of its stepper ray, so it must
					// point at the new tile.
					ch.StepperTrans = newStepper;
						
					// Don't check input until double change of stepper
					ch.StopCheckingControls();
						// Conduct smooth change of position
					ch.StartCoroutine(ConductMove(headingDirection));

					// Set rotation controller
					ch.SetRotateControlByStepperName(newStepper.name);

					ch.StartWalkAnim();
				}
				// Or there is end of world :(
				else
				{
					ch.StopWalkAnim();
				}
		
		}
		else
		{
			ch.StopWalkAnim();
		}
			
		// Rotating local rotation of player in direction of player moving!
		ch.InnerPlayerWrapper.transform.localRotation = Quaternion.LookRotation(headingDirection);
	}

    /// <summary>
    /// headingDir is a unit axis, so the player moves exactly one unit in its rotated frame over 1
    /// / moveTimeModifier seconds. The coroutine runs on ControlHandler, so stopping that
    /// component's coroutines leaves input off.
    /// </summary>
    IEnumerator ConductMove(Vector3 headingDir)
	{
		// Starting parameters
		float moveStartingTime = Time.time;
		Vector3 startPosition = ControlHandler.Instance.PlayerTrans.position;
		Vector3 endPosition = ControlHandler.Instance.PlayerTrans.position + ControlHandler.Instance.PlayerTrans.rotation * headingDir; 

		float elapsedSinceMove = 0;
		while(elapsedSinceMove < 1)
		{
			yield return null;
			elapsedSinceMove = (Time.time - moveStartingTime) * moveTimeModifier;
            ControlHandler.Instance.PlayerTrans.position = Vector3.Lerp(startPosition, endPosition, elapsedSinceMove);
		}

		// Enable checking of control again
		ControlHandler.Instance.StartCheckingControls();
	}
}
