/*
 * Turns on the linked MoveObject once the camera preview ends; without a camera movement script
 * nothing subscribes, so it stays as it was.
 */
using UnityEngine;



public class StartAfterMapPreview : MonoBehaviour
{

    public MoveObject moveScript;

    void Start()
    {

        if (CameraManager.IfCameraHasCameraMovementScript())
        {
            var cameraScript = CameraManager.GetCameraMovementManager();
            cameraScript.OnCameraPreviewEnded += cameraScript_OnCameraPreviewEnded;
        }
    }

    void cameraScript_OnCameraPreviewEnded()
    {
        moveScript.enabled = true;
    }
}
