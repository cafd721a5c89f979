/*
 * Shows the average frame rate in FpsText once every updateInterval seconds, then starts a fresh
 * interval.
 */
using UnityEngine;
using UnityEngine.UI;

public class FpsCounter : MonoBehaviour
{
    public Text FpsText;

    private float accum = 0.0f;
    private int frames = 0;
    private float timeleft;
    public float updateInterval = 0.5F;

    void Start()
    {
        timeleft = updateInterval;
    }

    void Update()
    {
        timeleft -= Time.deltaTime;
        // Frame rate scaled by timeScale. For example, a deltaTime of 0.02 at timeScale 1 adds 50,
        // and after 25 such frames (0.5 s) the text reads 50.00 FPS.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            // Display two fractional digits (f2 format)
            float fps = accum / frames;
            string format = System.String.Format("{0:F2} FPS", fps);
            FpsText.text = format;
            
            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
        }
    }
}
