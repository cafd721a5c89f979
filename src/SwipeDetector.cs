/*
 * Writes ControlHandler.Instance.SwipeDirection every frame from the arrow keys and a single
 * touch, and the control loop reads that value as a step request. Keys are read first in the order
 * up, down, left, right; with none held, the direction is reset to none. A lone touch can then
 * override that value in the same frame. A drag counts as a swipe each time it travels more than
 * minSwipeDist from its anchor, and the anchor then jumps to the finger, so a long drag keeps
 * issuing steps. Holding the finger still repeats the last direction, and lifting it clears the
 * direction.
 */
using UnityEngine;

public class SwipeDetector : MonoBehaviour
{
    private Vector2 fingerStartPos = Vector2.zero;

    private float fingerStartTime = 0.0f;
    private bool isSwipe = false;
        
    /// <summary>
    /// Measured in screen pixels, because it is compared with touch positions.
    /// </summary>
    private float minSwipeDist = 50f;

    /// <summary>
    /// Kept across frames so a stationary finger keeps the step direction. Only Ended resets it.
    /// </summary>
    private SwipeDir previousSwipe = SwipeDir.none;

    void Update()
    {
        if (Input.GetKey(KeyCode.UpArrow))
        {
            ControlHandler.Instance.SwipeDirection = SwipeDir.up;
        }
        
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            ControlHandler.Instance.SwipeDirection = SwipeDir.down;
        }
        
        else if (Input.GetKey(KeyCode.LeftArrow))
        {
            ControlHandler.Instance.SwipeDirection = SwipeDir.left;
        }
        
        else if (Input.GetKey(KeyCode.RightArrow))
        {
            ControlHandler.Instance.SwipeDirection = SwipeDir.right;
        }
        
        else
        {
            ControlHandler.Instance.SwipeDirection = SwipeDir.none;
        }

        // With two or more fingers the touch block is skipped and the key result stands.
        if (Input.touchCount == 1)
        {
            Touch touch = Input.touches[0];

            switch (touch.phase)
            {
                case TouchPhase.Began:
                    isSwipe = true;
                    fingerStartTime = Time.time;
                    fingerStartPos = touch.position;
                    break;
					
                case TouchPhase.Canceled:
                    isSwipe = false;
                    ControlHandler.Instance.SwipeDirection = SwipeDir.none;
                    break;
                // Below the threshold the frame keeps the value from the key check, so a slow drag
                // sends no step until it passes minSwipeDist.
                case TouchPhase.Moved:
                    // Dist
                    float gestureDist = (touch.position - fingerStartPos).magnitude;
                    // Check if swipe
                    if (isSwipe && gestureDist > minSwipeDist)
                    {
                        // Check direction of the swipe
                        Vector2 dir = touch.position - fingerStartPos;
                        // Example: a drag of (60, -20) has |x| > |y|, so it is horizontal with
                        // sign +1, giving right. When |x| and |y| are equal, the vertical branch
                        // is taken.
                        Vector2 swipeType = Vector2.zero;

                        // Moving the anchor makes the next swipe count from here. Dragging 120 px
                        // right in one motion gives one right swipe after just over 50 px and
                        // another after just over 50 more.
                        fingerStartPos = touch.position;

                        // Left or right
                        if (Mathf.Abs(dir.x) > Mathf.Abs(dir.y))
                        {
                            swipeType = Vector2.right * Mathf.Sign(dir.x);
                            if (swipeType.x < 0)
                            {
                                previousSwipe = SwipeDir.left;
                                ControlHandler.Instance.SwipeDirection = SwipeDir.left;
                            }
                            else
                            {
                                previousSwipe = SwipeDir.right;
                                ControlHandler.Instance.SwipeDirection = SwipeDir.right;
                            }

                        }
                        // Up or down
                        else
                        {
                            swipeType = Vector2.up * Mathf.Sign(dir.y);
                            if (swipeType.y > 0)
                            {
                                previousSwipe = SwipeDir.up;
                                ControlHandler.Instance.SwipeDirection = SwipeDir.up;
                            }
                            else
                            {
                                previousSwipe = SwipeDir.down;
                                ControlHandler.Instance.SwipeDirection = SwipeDir.down;
                            }

                        }
                    }
                    break;


                case TouchPhase.Stationary:
                   
                    // Finger wasnt moved, but perhaps swipe is still in progress..
                    ControlHandler.Instance.SwipeDirection = previousSwipe;
                    break;
                case TouchPhase.Ended:
                    isSwipe = false;
                    previousSwipe = SwipeDir.none;
                    ControlHandler.Instance.SwipeDirection = SwipeDir.none;
                    break;
            }
        }
    }

    /// <summary>
    /// One-shot detection over all touches: the direction is decided only on Ended, from the whole
    /// gesture, with no minimum distance, so even a tap sets a direction. A zero vector goes to the
    /// vertical branch, where Mathf.Sign(0) is 1, giving up.
    /// </summary>
    void OriginalAlgorithm()
    {
        if (Input.touchCount > 0)
            foreach (Touch touch in Input.touches)
            {
                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        // Set pressing to true
                        isSwipe = true;
                        // Set starting time
                        fingerStartTime = Time.time;
                        // Set starting postion
                        fingerStartPos = touch.position;
                        break;

                    case TouchPhase.Canceled:
                        isSwipe = false;
                        break;

                    case TouchPhase.Ended:
                        // Time of doing swipe
                        float gestureTime = Time.time - fingerStartTime;

                        // Dist
                        float gestureDist = (touch.position - fingerStartPos).magnitude;

                        // Check direction of the swipe
                        Vector2 dir = touch.position - fingerStartPos;
                        Vector2 swipeType = Vector2.zero;

                        // Left or right
                        if (Mathf.Abs(dir.x) > Mathf.Abs(dir.y))
                        {
                            swipeType = Vector2.right * Mathf.Sign(dir.x);
                            if (swipeType.x < 0)
                            {
                                ControlHandler.Instance.SwipeDirection = SwipeDir.left;
                            }
                            else
                            {
                                ControlHandler.Instance.SwipeDirection = SwipeDir.right;
                            }

                        }
                        // Up or down
                        else
                        {
                            swipeType = Vector2.up * Mathf.Sign(dir.y);
                            if (swipeType.y > 0)
                            {
                                ControlHandler.Instance.SwipeDirection = SwipeDir.up;
                            }
                            else
                            {
                                ControlHandler.Instance.SwipeDirection = SwipeDir.down;
                            }

                        }
                        break;
                }
            }
    }
}
