/*
 * Central input loop for the player. A coroutine polls every frame while checkInputs is true and
 * picks one action per frame: a tile rotation from AcceDirection first, then a step from
 * SwipeDirection, then a camera adjust on a double tap or F. Other components write AcceDirection
 * and SwipeDirection and reach this object through the static Instance. The move controller turns
 * input off while a step animates and back on when it ends. Each time the player lands on a new
 * stepper, the rotate controller is swapped, chosen by that stepper's name. On death or level
 * finish the loop is stopped for good.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ControlHandler: MonoBehaviour
{
    public Transform InnerPlayerWrapper;

    [HideInInspector]
    public bool PernamentStopCheckingInputs;

    [HideInInspector]
    private bool checkInputs;

    [HideInInspector]
    public AcceDirections AcceDirection;

    [HideInInspector]
    public SwipeDir SwipeDirection;

    public delegate void ChangeInputChecking();
    public event ChangeInputChecking OnStartInputChecking;
    public event ChangeInputChecking OnStopInputChecking;

    /// <summary>
    /// Set in Awake, so every Instance caller reaches the last ControlHandler (or subclass) to
    /// wake.
    /// </summary>
    public static ControlHandler Instance;

    private int _modificationsCounter;
    public int ModificationsCounter
    {
        get
        {
            return _modificationsCounter;
        }
        set
        {
            _modificationsCounter = value;
        }
    }

    private int _cameraRotationModificator;
    public int CameraRotationModificator
    {
        get
        {
            return _cameraRotationModificator;
        }
        set
        {
            _cameraRotationModificator = value;
        }
    }
 
    private Transform _stepperTrans;

    public Transform StepperTrans
    {
        get
        {
            return _stepperTrans;
        }
        set
        {
            _stepperTrans = value;
        }
    }
        
    private Transform _thisTrans;

    public Transform PlayerTrans
    {
        get
        {
            return _thisTrans;
        }
        set
        {
            _thisTrans = value;
        }
    }
  
    protected AbstractMoveControl _moveCtrl;
    protected AbstractRotateControl _rotateCtrl;

    [HideInInspector]
    public IStepperBehaviour StepperBehaviour;

    private Animator anim;

    /// <summary>
    /// Keyed by the part of the stepper name before the first space. One DontRotate object serves
    /// two keys, and "OtherStepper" is the fallback.
    /// </summary>
    private Dictionary<string, AbstractRotateControl> _rotateTypesList = new Dictionary<string, AbstractRotateControl>();

    /// <summary>
    /// Hashed once so the animator calls skip string lookups. StartWalk and EndWalk are always set
    /// to opposite values.
    /// </summary>
    private int startWalkBool = Animator.StringToHash("StartWalk");
    private int endWalkBool = Animator.StringToHash("EndWalk");

    protected void Awake()
    {
        Instance = this;
        _thisTrans = this.transform;
        // The scene must contain an object tagged PlayerModel, otherwise reading .transform
        // throws.
        InnerPlayerWrapper = GameObject.FindGameObjectWithTag("PlayerModel").transform;

    }

    protected void Start()
    {
        anim = GetComponentInChildren<Animator>();
        // Started by name so that LevelFinish and the death handler can stop it with StopCoroutine
        // using the same string.
        StartCoroutine("CheckInputsCoroutine");

        DontRotate dr = new DontRotate(this);

        _rotateTypesList.Add("StepperHalfRotate", new HalfRotate(this));
        _rotateTypesList.Add("StepperForward", new ForwardRotate(this));
        _rotateTypesList.Add("StepperUpDown", new UpDownRotate(this));
        _rotateTypesList.Add("StepperDontRotate", dr);
        _rotateTypesList.Add("StepperForwardDontRotate", new ForwardDontRotate(this));
        _rotateTypesList.Add("StepperFullAccessDontRotate", dr);
        _rotateTypesList.Add("OtherStepper", new NormalRotate(this));

        _moveCtrl = new NormalMove();

        LevelManagement.Instance.OnDead += LevelManagement_OnDead;

        // Ray settings
        Ray checkingRay = new Ray();
        // Set starting position of ray to the middle heigth of the box above camera
        checkingRay.origin = _thisTrans.position + _thisTrans.rotation * new Vector3(0f, 0.2f, 0f);
        // Set direction to directly bottom
        checkingRay.direction = _thisTrans.rotation * Vector3.down;
        // Perform raycast to find stepper
        RaycastHit[] hits = Physics.RaycastAll(checkingRay, Constants.RaycastForStepperDistance);
        // The ray starts 0.2 above the player along its own up axis and reaches 0.4 down, so it
        // covers +0.2 to -0.2 around the player. The first hit tagged Stepper in the returned
        // array becomes the current stepper.
        string stepperName = null;
        for (int i = 0; i < hits.Length; i++)
        {
            string tag = hits[i].transform.gameObject.tag;
            if (tag == "Stepper")
            {
                stepperName = hits[i].transform.name;
                _stepperTrans = hits[i].transform;
                break;
            }
        }

        // Set default rotation controller by name of stepper
        SetRotateControlByStepperName(stepperName);

        AcceDirection = AcceDirections.none;
        SwipeDirection = SwipeDir.none;

        // When the camera has a movement script, input stays off here and starts only once
        // StartCheckingControls is called.
        if(!CameraManager.IfCameraHasCameraMovementScript())
        {
            StartCheckingControls();
        }
    }

    /// <summary>
    /// Lets the old stepper react to being left, then clears the reference so a repeated call does
    /// nothing until a new behaviour is assigned.
    /// </summary>
    public void CheckPreviousStepper()
    {
        if (StepperBehaviour != null)
        {
            StepperBehaviour.AfterLeave();
            StepperBehaviour = null;
        }
    }

    public void StartCheckingControls()
    {
        if(OnStartInputChecking != null)
        {
            OnStartInputChecking();
        }
        // The flag is read once per frame by CheckInputsCoroutine, so the change takes effect on
        // the next poll.
        checkInputs = true;
    }

    public void StopCheckingControls()
    {
        if(OnStopInputChecking != null)
        {
            OnStopInputChecking();
        }
        checkInputs = false;
    }

    /// <summary>
    /// Example: "StepperForward (2)" is cut to "StepperForward" and gets ForwardRotate, while
    /// "Wall" has no entry and gets NormalRotate. PrepareRotation runs on every switch, even when
    /// the same controller is picked again.
    /// </summary>
    public void SetRotateControlByStepperName(string name)
    {
        // Try to get substring of (parameterName) that should contain type of stepper
        int index = name.IndexOf(" ");
        if (index != -1)
        {
            name = name.Substring(0, index);
        }

        // Check if stepper with this name contains in _rotateTypes dictionary
        if (_rotateTypesList.ContainsKey(name))
        {
            _rotateCtrl = _rotateTypesList[name];
        }
        // If not - other stepper
        else
        {
            _rotateCtrl = _rotateTypesList["OtherStepper"];
        }
        _rotateCtrl.PrepareRotation();
    }

    public void StopWalkAnim()
    {
        anim.SetBool(startWalkBool, false);
        anim.SetBool(endWalkBool, true);
    }

    public void StartWalkAnim()
    {
        anim.SetBool(endWalkBool, false);
        anim.SetBool(startWalkBool, true);

        AudioManager.Instance.PlayWalk();
    }

    /// <summary>
    /// The walk animation stops only after 0.7 s, through Invoke by name, so the last step can play
    /// out. The BoxCollider is turned off so the player no longer takes part in collisions.
    /// </summary>
    public void LevelFinish()
    {
        StopCoroutine("CheckInputsCoroutine");
        StopCheckingControls();
        GetComponent<BoxCollider>().enabled = false;
        Invoke("StopWalkAnim", Constants.MoveTimeInSeconds);
    }

    /// <summary>
    /// StopAllCoroutines also ends any ConductMove that NormalMove started on this component, which
    /// leaves the player mid-step with input off. The stepper is then taken off its parent before
    /// the model sinks.
    /// </summary>
    private void LevelManagement_OnDead()
    {
        StopCoroutine("CheckInputsCoroutine");
        StopCheckingControls();
        GetComponent<BoxCollider>().enabled = false;
        StopWalkAnim();
        StopAllCoroutines();
        StepperTrans.parent = null;

        StartCoroutine(DissapearUsingScale());
    }

    /// <summary>
    /// Hides the model at once, then slides its local position from zero up to 0.175 over about
    /// 1.33 s (1 / 0.75). Lerp clamps t at 1, so the last frame lands exactly on 0.175.
    /// </summary>
    public IEnumerator DissapearUsingScale()
    {
        float startingTime = Time.time;
        Vector3 startingPos = new Vector3(0f, 0f, 0f);
        Vector3 endingPos = new Vector3(0f, 0.175f, 0f);

        InnerPlayerWrapper.gameObject.SetActive(false);

        float elapsed = 0;
        while (elapsed < 1)
        {
            yield return null;
            elapsed = ((Time.time - startingTime) * 0.75f);
            InnerPlayerWrapper.localPosition = Vector3.Lerp(startingPos, endingPos, elapsed);
        }
    }

    /// <summary>
    /// Runs for the life of the component. During play only the checkInputs gate is toggled, not
    /// the coroutine itself.
    /// </summary>
    private IEnumerator CheckInputsCoroutine()
    {
        while (true)
        {
            if (checkInputs)
            {
                CheckInputs();
            }
            yield return null;
        }
    }

    /// <summary>
    /// Only one branch runs per frame: with both a tilt and a swipe set, the tile rotates and the
    /// step waits. Every branch except the swipe branch stops the walk animation, so the walk keeps
    /// playing only while steps follow one another.
    /// </summary>
    public virtual void CheckInputs()
    {
        // Check acce first
        if (AcceDirection != AcceDirections.none)
        {
            _rotateCtrl.Rotate();
            StopWalkAnim();
        }
        // Then if swipe
        else if (SwipeDirection != SwipeDir.none)
        {
            _moveCtrl.Move();
        }
        // Rotate camera
        else if ((Input.touches.Length == 1 && Input.touches[0].tapCount == 2) || Input.GetKey(KeyCode.F))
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
