/*
 * Tutorial version of the input loop. TutIndex walks through three parallel arrays (messages,
 * showButtonArray, actionWhileMsgVisible), so all three must keep the same order and length. When
 * ShowMessage is true, the message at TutIndex is shown and ShowingMessage takes over. While
 * ShowingMessage is set, the matching action runs every frame until its condition calls
 * MessageHideShare, which hides the text and advances TutIndex. Between messages ordinary input
 * runs, but moving, rotating and camera changes are each gated by CanMove, CanRotate and
 * CanChangeCamera, which the actions unlock one by one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ControlHandlerTutorial : ControlHandler
{
    /// <summary>
    /// Hides the base Instance. Awake calls base.Awake first, so both static fields point at this
    /// object.
    /// </summary>
    public static ControlHandlerTutorial Instance;

    public bool CanMove;
    public bool CanRotate;
    public bool CanChangeCamera;
    public bool ShowingMessage;

    public Action beforeStartCheckingInputs;
    public Action whileMessageIsVisible;

    public TutorialManager tutorialManager;
    public int TutIndex;

    /// <summary>
    /// Entries 4 and 5 are empty and are never displayed, because CheckInputs skips those indexes.
    /// </summary>
    public string[] messages = {"Welcome to Espace!\r\n\r\nThis quick tutorial will help you to get \r\nfamiliar with basic mechanics of Espace.", "You can move by using arrows.\r\n\r\nMove forward to continue.", "To rotate camera in the direction you face press F.\r\n\r\nRotate camera to continue",
                                    "By pressing F again \r\nyou change camera view by 180 deg.\r\n\r\nYou can rotate camera \r\nby clicking camera icon on the screen.",
                                    string.Empty,
                                    string.Empty,
                                    "Use wsad keys to turn the tile you are standing on.\r\n\r\nFrom now on you can rotate tiles.\r\n\r\nYou can test your movement returning to the beginning of the round",
                                    "almost finished!  \r\ntutorial will be turned off\r\nyou can switch it on again in the options panel\r\n\r\nHave Fun!"
    };

    private bool _showMessage = true;
    public bool ShowMessage
    {
        get 
        {
            return _showMessage;
        }
        set 
        {
            _showMessage = value;
        }
    }

    /// <summary>
    /// One flag per message, passed to ShowTutorialText together with the text at the same index.
    /// </summary>
    private bool[] showButtonArray = {false, false, false, true, true,
                                      true, true, true};

    public List<Action> actionWhileMsgVisible = new List<Action>();

    /// <summary>
    /// Unity calls this Awake in place of the base one. base.Awake must stay first so Instance and
    /// the player transforms are set before the actions are built.
    /// </summary>
    private void Awake()
    {
        base.Awake();
        Instance = this;
        PrepareActionArray();
        SetCameraModeIconActive(false);
    }

    public void SetCameraModeIconActive(bool active)
    {
        UiRoundScript.Instance.cameraModeBtn.enabled = active;
        UiRoundScript.Instance.cameraModeImg.enabled = active;
    }

    private void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Action order matches the message indexes. Action 0 waits for the button; 1 waits for an up
    /// swipe and unlocks movement; 2 waits for F and turns the camera; 3 waits for the button and
    /// unlocks camera changes and the icon; 6 waits for the button and unlocks tile rotation; 7
    /// waits for the button and turns the tutorial off in the saved prefs. Actions that set
    /// ShowMessage make the next message appear on the following frame; the others wait until
    /// ShowMessage is set again.
    /// </summary>
    private void PrepareActionArray()
    {
        // first message
        actionWhileMsgVisible.Add(() =>
        {
           if(tutorialManager.ButtonClicked && !tutorialManager.OptionsVisible)
            {
                MessageHideShare();
                ShowMessage = true;
            }

        });

        // second message (first Control Move)
        actionWhileMsgVisible.Add(() =>
        {
            if (SwipeDirection == SwipeDir.up && !tutorialManager.OptionsVisible)
            {
                CanMove = true;
                MessageHideShare();
            }
        });

        actionWhileMsgVisible.Add(() =>
        {
            if ((Input.GetKey(KeyCode.F)) && !tutorialManager.OptionsVisible)
            {
                 CameraManager.Instance.StartAdjust();
                MessageHideShare();
                ShowMessage = true;
            }

        });

        // camera rotation on button:
        actionWhileMsgVisible.Add(() =>
        {
            if (tutorialManager.ButtonClicked)
            {
                MessageHideShare();
                CanChangeCamera = true;
                this.SetCameraModeIconActive(true);
            }
        });

        // simple message:
        actionWhileMsgVisible.Add(() =>
        {
            MessageHideShare();
        });

        // simple message:
        actionWhileMsgVisible.Add(() =>
        {
            MessageHideShare();
        });

        // first rotate
        actionWhileMsgVisible.Add(() =>
        {
            if (tutorialManager.ButtonClicked)
            {
                MessageHideShare();
                CanRotate = true;
                tutorialManager.PracticeMakesPerfectTrigger.SetActive(true);
            }

        });

        // info, that it's finished
        actionWhileMsgVisible.Add(() =>
        {
            if (tutorialManager.ButtonClicked)
            {
                MessageHideShare();
                PlayerPrefsManager.SetTutorial(false, true);
            }

        });
    }

    /// <summary>
    /// Every action finishes through here, so each completed step advances TutIndex by exactly one.
    /// </summary>
    private void MessageHideShare()
    {
        tutorialManager.HideTutorialTextNew();
        SetCameraModeIconActive(CanChangeCamera);
        ShowingMessage = false;
        TutIndex++;
    }

    /// <summary>
    /// When a gate is off, the check falls through to the next branch. For example, a tilt with
    /// CanRotate false but a swipe with CanMove true still moves the player.
    /// </summary>
    public override void CheckInputs()
    {
        if (ShowMessage)
        {
            // swipes:
            if (TutIndex == 4 || TutIndex == 5)
            {
                // At index 4 or 5 nothing is shown. The index advances and ShowingMessage stays
                // false, so ordinary input resumes until ShowMessage is set again.
                ShowMessage = false;

                TutIndex++;
                return;
            }

            // Every displayed message hides the camera-mode icon while it is up.
            SetCameraModeIconActive(false);
            tutorialManager.ShowTutorialText(messages[TutIndex], showButtonArray[TutIndex]);

            ShowMessage = false;
            ShowingMessage = true;
            StopWalkAnim();
        }
        else if (ShowingMessage)
        {
            // Runs only the action for the current index, and ordinary input is ignored while a
            // message is up.
            actionWhileMsgVisible[TutIndex].Invoke();
        }
        // Check acce first
        else if (AcceDirection != AcceDirections.none && CanRotate)
        {
            _rotateCtrl.Rotate();
            StopWalkAnim();
        }
        // Then if swipe
        else if (SwipeDirection != SwipeDir.none && CanMove)
        {
            _moveCtrl.Move();
        }
        // Rotate camera
        else if (((Input.touches.Length == 1 && Input.touches[0].tapCount == 2) || Input.GetKey(KeyCode.F)) && CanChangeCamera)
        {
            StopWalkAnim();
            CameraManager.Instance.StartAdjust();
        }
        else
        {
            StopWalkAnim();
        }

    }

    
}
