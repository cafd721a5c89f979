/*
 * Debug overlay that prints the raw accelerometer x, z and y values in a fixed 180 by 100 label at
 * (130, 120) on every OnGUI pass.
 */
using UnityEngine;

public class AcceScript : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnGUI()
    {
        string text = string.Empty;
        text += "X acce :" + Input.acceleration.x + "\n";
        text += "Z acce :" + Input.acceleration.z + "\n";
        text += "Y acce :" + Input.acceleration.y + "\n";
        GUI.Label(new Rect(130f, 120f, 180f, 100f), text);
    }
}
