/*
 * Turns this quad every frame so its forward axis points away from the main camera, keeping it
 * facing the view.
 */
using UnityEngine;

public class LaserQuad : MonoBehaviour 
{
    public Transform cameraTran;

    void Start() 
    {

    }

    void Update() 
    {
        cameraTran = Camera.main.transform;
        transform.rotation = Quaternion.LookRotation( transform.position - Camera.main.transform.position );
    }
}
