/*
 * Camera preview of a level, on the object tagged LevelSpecific. At the start it flies the main
 * camera through the points set in the scene and back to the camera's own pose, then starts the
 * player's input (ControlHandler leaves it off while a preview exists) and raises
 * OnCameraPreviewEnded.
 */
using System.Collections;
using UnityEngine;

public class CameraMovementManager : MonoBehaviour
{
    public Transform[] points;

    public float secondsPerPoint = 1f;

    public delegate void CameraPreviewEnded();
    public event CameraPreviewEnded OnCameraPreviewEnded;

    void Start()
    {
        StartCoroutine(Preview());
    }

    IEnumerator Preview()
    {
        Transform cam = Camera.main.transform;
        Vector3 ownPosition = cam.position;
        Quaternion ownRotation = cam.rotation;

        foreach (Transform point in points)
        {
            yield return StartCoroutine(Fly(cam, point.position, point.rotation));
        }
        yield return StartCoroutine(Fly(cam, ownPosition, ownRotation));

        ControlHandler.Instance.StartCheckingControls();
        if (OnCameraPreviewEnded != null)
        {
            OnCameraPreviewEnded();
        }
    }

    IEnumerator Fly(Transform cam, Vector3 endPosition, Quaternion endRotation)
    {
        float startingTime = Time.time;
        Vector3 startPosition = cam.position;
        Quaternion startRotation = cam.rotation;

        float elapsed = 0f;
        while (elapsed < 1f)
        {
            yield return null;
            elapsed = (Time.time - startingTime) / secondsPerPoint;
            cam.position = Vector3.Lerp(startPosition, endPosition, elapsed);
            cam.rotation = Quaternion.Lerp(startRotation, endRotation, elapsed);
        }
    }
}
