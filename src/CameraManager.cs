/*
 * Controls the player's camera: swinging it around the player on request, and a free-look mode
 * where mouse drags orbit it and the scroll wheel zooms. StartAdjust and the camera mode both stop
 * ControlHandler's input checks first, and restart them only when their movement has finished.
 * Camera mode hangs the camera under two helper pivots made in Start: a yaw pivot at the player
 * with a pitch pivot as its child. ExitCameraMode puts the camera back under the player and glides
 * it to the pose saved on entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class CameraManager : MonoBehaviour
{
	public static CameraManager Instance;

	private Transform _transform;

	private float cameraAdjustTime;
	private float adjustCameraModifier;
	/// <summary>
	/// The camera's offset from its parent at Awake; the adjust coroutines rotate this offset to
	/// place the camera.
	/// </summary>
	public static Vector3 CameraLocalPosition;
    /// <summary>
    /// World pose that ReturnCameraToOriginalPosition goes back to; set in Awake and again on each
    /// EnterCameraMode.
    /// </summary>
    public static Vector3 CameraStartingPosition;
    public static Vector3 CameraStartingRotation;
    private bool CameraHasCameraMovementScript;
    private CameraMovementManager CameraMovementManagerScript;

    private GameObject rotateCameraUpDown; // Co to robi : obraca sie trzymajac plyte w tym miejscu co zwyle (tylko po z i x)
    private GameObject rotateCameraLeftRight; // Co to robi : rotateCameraLeftRight.forward jest zawsze prostopadle do tylnej plyty, porusza sie razem z graczem. Obraca tylko po Y  

    private  Vector2 fingerStartPos = Vector2.zero;
    private  Vector2 finger2StartPos = Vector2.zero;

    /// <summary>
    /// Ratio of z to y of the starting position, so zoom steps keep that same slant.
    /// </summary>
    private float cameraPositionYZRation;
    public bool CameraModeInputsCheck = false;

	public delegate void CameraModeEnded();
	public event CameraModeEnded OnCameraModeEnded;



    #region Camera Mode variables
    private bool resetFingerPosition;
    private bool resetFingersPosition;
    #endregion


    private Quaternion rotateCameraUpDownLocalRotation;

	void Awake()
	{
        _transform = transform;  
		Instance = this;
		// Used as a rate: adjust progress is (Time.time - start) * adjustCameraModifier, so a
		// modifier of 2 finishes in half a second.
		adjustCameraModifier = Utils.GetTimeMultiplayer(Constants.AdjustCameraInSeconds);
		CameraLocalPosition = _transform.localPosition;
		
		CameraStartingPosition = _transform.position;
		CameraStartingRotation = _transform.rotation.eulerAngles;

        var levelSpecific = GameObject.FindGameObjectWithTag("LevelSpecific");
        if (levelSpecific != null)
        {
            var cameraMovementManager = levelSpecific.GetComponent<CameraMovementManager>();
            if (cameraMovementManager != null)
            {
                CameraHasCameraMovementScript = true;
                CameraMovementManagerScript = cameraMovementManager;
            }
        }
	}

    void Start()
    {
        cameraPositionYZRation = _transform.position.z / _transform.position.y;

        // CAMERA POSITION:

        rotateCameraLeftRight = new GameObject();
        rotateCameraLeftRight.transform.position = ControlHandler.Instance.PlayerTrans.position;
        rotateCameraLeftRight.name = "rotateCameraLeftRight"; // Tak dla informacji, nie bede raczej usuwal tego z unity hierarchy.

        rotateCameraUpDown = new GameObject();
        rotateCameraUpDown.name = "rotateCameraUpDown";
        rotateCameraUpDown.transform.parent = rotateCameraLeftRight.transform;
    }

	public void StartAdjust()
	{
		ControlHandler.Instance.StopCheckingControls();

		cameraAdjustTime = Time.time;
		// When the camera already has the player wrapper's yaw, it swings to the opposite side;
		// otherwise it lines up with the player. A player yaw of 90 with a camera yaw of 90
		// targets 270; with a camera yaw of 270 it targets 90.
		if (Mathf.RoundToInt(ControlHandler.Instance.InnerPlayerWrapper.localEulerAngles.y) == Mathf.RoundToInt(_transform.localEulerAngles.y))
		{
			StartCoroutine(AdjustCameraOppositeToPlayerRotation());
		}
		else
		{
			StartCoroutine(AdjustCameraToPlayerRotation());
		}
	}

	private void AfterAdjust()
	{
        // Integer division of the rounded camera yaw gives a count of quarter turns: 270 gives 3,
        // 90 gives 1.
        ControlHandler.Instance.CameraRotationModificator = Mathf.RoundToInt(_transform.localEulerAngles.y) / 90; 
		ControlHandler.Instance.StartCheckingControls();
	}
    private IEnumerator AdjustCameraToPlayerRotation()
	{
        float elapsedSinceAdjust = 0f;
        Vector3 posStart = _transform.localPosition;
        // Rotating the stored offset by the wrapper's rotation keeps the camera's distance to its
        // parent while turning it to the wrapper's heading.
        Vector3 posEnd = ControlHandler.Instance.InnerPlayerWrapper.localRotation * CameraLocalPosition;
        Quaternion rotStart = _transform.localRotation;
        // Keeps the camera's own pitch and takes the wrapper's yaw and roll.
        Quaternion rotEnd = Quaternion.Euler(_transform.localEulerAngles.x, ControlHandler.Instance.InnerPlayerWrapper.localEulerAngles.y, ControlHandler.Instance.InnerPlayerWrapper.localEulerAngles.z);
        
        while (elapsedSinceAdjust < 1)
        {
            // Yielding before the first step leaves one frame at the start pose. Lerp clamps
            // progress above 1, so the last step lands exactly on the target before AfterAdjust
            // resumes controls.
            yield return null;
            elapsedSinceAdjust = (Time.time - cameraAdjustTime) * adjustCameraModifier;
            
            _transform.localPosition= Vector3.Lerp(posStart, posEnd, elapsedSinceAdjust);
            _transform.localRotation = Quaternion.Lerp(rotStart, rotEnd, elapsedSinceAdjust);
        }
		AfterAdjust();
    }
    
    private IEnumerator AdjustCameraOppositeToPlayerRotation()
	{         
        float elapsedSinceAdjust = 0f;
        Vector3 posStart = _transform.localPosition;
        // Same as the method above, with 180 degrees added to the wrapper's yaw.
        Vector3 posEnd = Quaternion.Euler(ControlHandler.Instance.InnerPlayerWrapper.localRotation.eulerAngles + new Vector3(0, 180, 0)) * CameraLocalPosition;
        Quaternion rotStart = _transform.localRotation;
        Quaternion rotEnd = Quaternion.Euler(_transform.localEulerAngles.x, ControlHandler.Instance.InnerPlayerWrapper.localEulerAngles.y + 180f, ControlHandler.Instance.InnerPlayerWrapper.localEulerAngles.z);

        while (elapsedSinceAdjust < 1)
        {
            yield return null;
            elapsedSinceAdjust = (Time.time - cameraAdjustTime) * adjustCameraModifier;
            _transform.localPosition = Vector3.Lerp(posStart, posEnd, elapsedSinceAdjust);
            _transform.localRotation = Quaternion.Lerp(rotStart, rotEnd, elapsedSinceAdjust);
        }

        AfterAdjust();
    }

    public static bool IfCameraHasCameraMovementScript()
    {
        return Instance.CameraHasCameraMovementScript;
    }

    public static CameraMovementManager GetCameraMovementManager()
    {
        return Instance.CameraMovementManagerScript;
    }

	public void EnterCameraMode()
	{
		ControlHandler.Instance.StopCheckingControls();

        CameraModeInputsCheck = true;
        CameraStartingPosition = _transform.position;
        CameraStartingRotation = _transform.rotation.eulerAngles;

        rotateCameraLeftRight.transform.position = ControlHandler.Instance.PlayerTrans.position;
        rotateCameraLeftRight.transform.rotation = ControlHandler.Instance.PlayerTrans.rotation;
        rotateCameraLeftRight.transform.rotation = ControlHandler.Instance.InnerPlayerWrapper.rotation;

        rotateCameraUpDown.transform.rotation = Quaternion.identity;

        // Rotation used to turn the drag-pitch and zoom vectors into the player's frame with the
        // camera's current yaw.
        rotateCameraUpDownLocalRotation = ControlHandler.Instance.PlayerTrans.rotation * Quaternion.Euler(new Vector3(0, _transform.localRotation.eulerAngles.y, 0));

        // Setting parent keeps the world pose, so the camera does not jump when it starts
        // following the pivots.
        _transform.parent = rotateCameraUpDown.transform;
	}

	public void ExitCameraMode()
	{
        CameraModeInputsCheck = false;

        _transform.parent = ControlHandler.Instance.PlayerTrans;
		
        StartCoroutine(ReturnCameraToOriginalPosition());
    }

	IEnumerator ReturnCameraToOriginalPosition()
	{
		float elapsedSinceAdjust = 0f;


		cameraAdjustTime = Time.time;
		Vector3 posStart = _transform.position;
		Vector3 posEnd = CameraStartingPosition;
        Quaternion rotStart = _transform.rotation;
        Quaternion rotEnd = Quaternion.Euler(CameraStartingRotation);

        float dist = Vector3.Distance(posStart, posEnd);


        if (dist != 0f)
        {
            // Turns the distance into a speed of 4 units per second: a camera 8 units away takes 2
            // seconds. A zero distance skips the motion, rotation included, and avoids dividing by
            // zero.
            dist = 1 / dist * 4;
            
            while (elapsedSinceAdjust < 1f)
            {
                elapsedSinceAdjust = (Time.time - cameraAdjustTime) * dist;
                _transform.position = Vector3.Lerp(posStart, posEnd, elapsedSinceAdjust);
                _transform.rotation = Quaternion.Lerp(rotStart, rotEnd, elapsedSinceAdjust);
                yield return null;
            }
        }

        ControlHandler.Instance.StartCheckingControls();
	}

    void Update()
    {
        if (CameraModeInputsCheck)
        {
            float speedModification = 10;

            if (Input.GetMouseButtonDown(0))
            {
                fingerStartPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            }

            if (Input.GetMouseButton(0))
            {
                // This is movement since the last frame, not since the press, because the start
                // point is updated every frame.
                Vector2 fingerMovementAmount = new Vector2(Input.mousePosition.x, Input.mousePosition.y) - fingerStartPos;
                fingerStartPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

                // Horizontal drag yaws the outer pivot; at 60 fps a 30-pixel drag in one frame
                // turns it 30 * 10 / 60 = 5 degrees.
                rotateCameraLeftRight.transform.Rotate(new Vector3(0, fingerMovementAmount.x * speedModification * Time.deltaTime, 0));
                // Vertical drag pitches the inner pivot, with the euler vector first turned by
                // rotateCameraUpDownLocalRotation.
                rotateCameraUpDown.transform.Rotate(rotateCameraUpDownLocalRotation * new Vector3(fingerMovementAmount.y * speedModification * Time.deltaTime, 0, 0));
            }

            float scrollWheelVal = Input.GetAxis("Mouse ScrollWheel");

            // Only the wheel's sign is used, so zoom moves at a fixed 5 per second along the
            // slanted direction computed next.
            if (scrollWheelVal != 0f)
            {
                // zoom in and zoom out
                if (scrollWheelVal > 0)
                    scrollWheelVal = -5f;
                else
                    scrollWheelVal = +5f;

                var target = _transform.localPosition + (rotateCameraUpDownLocalRotation * new Vector3(0, scrollWheelVal, scrollWheelVal * cameraPositionYZRation) * Time.deltaTime);
                var targetMag = Vector3.Distance(target, Vector3.zero);
                var distNow = Vector3.Distance(_transform.localPosition, Vector3.zero);
                // Keeps the distance to the pivot between 1 and 9. A step is taken if it stays
                // inside that band or moves back toward it: at 1.02 a step to 0.98 is refused,
                // while at 10 a step to 9.9 is allowed.
                if ((targetMag > 1 || targetMag > distNow) && (targetMag < 9 || targetMag < distNow))
                    _transform.localPosition = target;

                //w dobra strone,   i  max zoom in  / max zoom out
            }
        }
    }
}
