/*
 * Writes ControlHandler.AcceDirection every frame from one polling coroutine at a time. The modes
 * are on-screen arrow buttons, keyboard only, or device tilt for a slanted or an upright hold.
 * Each SetCoroutineFor method stops the running poll before starting its own, and Start selects
 * keyboard mode. Both tilt modes fall back to the W, A, S and D keys when the tilt gives no
 * direction. Checks run in a fixed order, so when several inputs apply, up wins over down, down
 * over left, and left over right.
 */
using UnityEngine;
using System.Collections;

public class AccelerometerHandler : MonoBehaviour
{
    /// <summary>
    /// Tilt threshold in g for left and right in both tilt modes, and for down in upright mode.
    /// </summary>
    float _sensitive = 0.4f;

    /// <summary>
    /// Offset for the slant mode's up and down bands, which gives a lower limit of -0.4.
    /// </summary>
    float _sensitiveForSlant = 0.1f;

    /// <summary>
    /// Held-state flags, written by the pointer down and up handlers and read each frame by
    /// ArrowsSolution.
    /// </summary>
    bool upArrow;

    bool downArrow;

    bool leftArrow;

    bool rightArrow;

    void Start()
    {
        SetCoroutineForFlat();
    }

    public void UpArrowPointerDown()
    {
        upArrow = true;
    }

    public void UpArrowPointerUp()
    {
        upArrow = false;
    }

    public void DownArrowPointerDown()
    {
        downArrow = true;
    }

    public void DownArrowPointerUp()
    {
        downArrow = false;
    }

    public void LeftArrowPointerDown()
    {
        leftArrow = true;
    }

    public void LeftArrowPointerUp()
    {
        leftArrow = false;
    }

    public void RightArrowPointerDown()
    {
        rightArrow = true;
    }

    public void RightArrowPointerUp()
    {
        rightArrow = false;
    }

    IEnumerator ArrowsSolution()
    {
        while (true)
        {
            // A direction lasts only while its button is held. Releasing every button writes none
            // on the next frame.
            if (upArrow)
                ControlHandler.Instance.AcceDirection = AcceDirections.up;
            else if (downArrow)
                ControlHandler.Instance.AcceDirection = AcceDirections.down;
            else if (leftArrow)
                ControlHandler.Instance.AcceDirection = AcceDirections.left;
            else if (rightArrow)
                ControlHandler.Instance.AcceDirection = AcceDirections.right;
            else
                ControlHandler.Instance.AcceDirection = AcceDirections.none;
            
            yield return null;
        }
    }

    public void SetCoroutineForArrows()
    {
        // Stopping first keeps a single poll writing AcceDirection. Two polls running at once
        // would overwrite each other every frame.
        StopAllCoroutines();
        StartCoroutine(ArrowsSolution());
    }

    public void SetCoroutineForFlat()
    {
        StopAllCoroutines();
        StartCoroutine(FixedValuesFlatSolution());
    }

    public void SetCoroutineForSlant()
    {
        StopAllCoroutines();
        StartCoroutine(FixedValuesSlantSolution());
    }

    public void SetCoroutineForVertical()
    {
        StopAllCoroutines();
        StartCoroutine(FixedValuesVerticalSolution());
    }

    void CheckPCButtons()
    {
        if (Input.GetKey(KeyCode.W))
            ControlHandler.Instance.AcceDirection = AcceDirections.up;
        else if (Input.GetKey(KeyCode.S))
            ControlHandler.Instance.AcceDirection = AcceDirections.down;
        else if (Input.GetKey(KeyCode.A))
            ControlHandler.Instance.AcceDirection = AcceDirections.left;
        else if (Input.GetKey(KeyCode.D))
            ControlHandler.Instance.AcceDirection = AcceDirections.right;
        else
            ControlHandler.Instance.AcceDirection = AcceDirections.none;
    }

    IEnumerator FixedValuesFlatSolution()
    {
        while (true)
        {
            CheckPCButtons();
            yield return null;
        }
    }

    IEnumerator FixedValuesSlantSolution()
    {
        while (true)
        {
            // Up is chosen when acceleration.y lies between -0.4 and 0.5. Down is tested on z in
            // the same band only if up fails. Left and right need x beyond 0.4 in size but below
            // 1.
            if (Input.acceleration.y > _sensitiveForSlant - 0.5f && Input.acceleration.y < 0.5f)
                ControlHandler.Instance.AcceDirection = AcceDirections.up;
            else if (Input.acceleration.z > _sensitiveForSlant - 0.5f && Input.acceleration.z < 0.5f)
                ControlHandler.Instance.AcceDirection = AcceDirections.down;
            else if (Input.acceleration.x < -_sensitive && Input.acceleration.x > -1)
                ControlHandler.Instance.AcceDirection = AcceDirections.left;
            else if (Input.acceleration.x > _sensitive && Input.acceleration.x < 1)
                ControlHandler.Instance.AcceDirection = AcceDirections.right;
            else
                ControlHandler.Instance.AcceDirection = AcceDirections.none;
            
            // The keyboard applies only when the tilt gives nothing.
            if (ControlHandler.Instance.AcceDirection == AcceDirections.none)
                CheckPCButtons();
            yield return null;
        }
    }

    IEnumerator FixedValuesVerticalSolution()
    {
        while (true)
        {
            // Up needs z below -0.6, a stronger tilt than the 0.4 needed for down. Readings at or
            // beyond ±1 give no direction.
            if (Input.acceleration.z < -_sensitive - 0.2f && Input.acceleration.z > -1)
                ControlHandler.Instance.AcceDirection = AcceDirections.up;
            else if (Input.acceleration.z > _sensitive && Input.acceleration.z < 1)
                ControlHandler.Instance.AcceDirection = AcceDirections.down;
            else if (Input.acceleration.x < -_sensitive && Input.acceleration.x > -1)
                ControlHandler.Instance.AcceDirection = AcceDirections.left;
            else if (Input.acceleration.x > _sensitive && Input.acceleration.x < 1)
                ControlHandler.Instance.AcceDirection = AcceDirections.right;
            else
                ControlHandler.Instance.AcceDirection = AcceDirections.none;
            
            if (ControlHandler.Instance.AcceDirection == AcceDirections.none)
                CheckPCButtons();
            yield return null;
        }
    }
}
