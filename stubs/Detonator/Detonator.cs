// Stand-in for the Detonator explosion package's component: it holds the explosion's settings and,
// instead of drawing the explosion, logs it when it starts. Written for this project from the
// game's calls.
using System.Globalization;
using UnityEngine;

public class Detonator : MonoBehaviour
{
    public float size = 10f;
    public float detail = 1f;
    public Vector3 forceAndVelocity;
    public bool autoCreateForce = true;

    void Start()
    {
        Debug.Log("Detonator: explosion at " + transform.position + " size " + size.ToString(CultureInfo.InvariantCulture));
    }
}
