/*
 * Keeps a compass object in the top-right of this camera's view and turns it each frame toward the
 * object tagged Finish.
 */
using UnityEngine;

public class CompasHandler : MonoBehaviour
{
    public Transform compas;
    private float compasMargin = 80;
    public Transform player;
    private Transform _finishStepper;

    void Awake()
    {
        _finishStepper = GameObject.FindGameObjectWithTag("Finish").transform;
    }

    // Use this for initialization
    void Start()
    {
        // Places the compass 80 pixels in from the right and top edges, 2 units in front of the
        // camera.
        compas.position = GetComponent<Camera>().ScreenToWorldPoint(new Vector3(
            Screen.width - compasMargin, Screen.height - compasMargin, 2f));
    }

    // Update is called once per frame
    void Update()
    {
        var distance = _finishStepper.position - player.position;
        // LookRotation needs a non-zero vector, so the compass keeps its last heading when the
        // player is at the finish position.
        if(distance != Vector3.zero)
            compas.rotation = Quaternion.LookRotation(distance);
    }
}
