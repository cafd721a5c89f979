/*
 * Animates the player's quarter-turn rotations and one-cell moves, with the rotation chosen from
 * the tilt direction adjusted by the camera's rotation. Each action runs BeforeRotation, which
 * parents the stepper to the player and halts control checks. It then starts a coroutine on the
 * ControlHandler that interpolates over frames, unparents the stepper and calls AfterRotation to
 * resume controls. The shared ControlHandler in _ch must be set before any of these run.
 */
using UnityEngine;
using System.Collections;


public abstract class AbstractRotateControl
{
    protected static float rotateTimeModifier;
    protected ControlHandler _ch;
    /// <summary>
    /// PrepareRotation sets this to false when Utils.CheckIfRotateObject accepts the summed yaw of
    /// the stepper and the player, and to true otherwise.
    /// </summary>
    protected bool handleUpDownChange = true;
    static AbstractRotateControl()
    {
        rotateTimeModifier = Utils.GetTimeMultiplayer(Constants.RotateTimeInSeconds);
    }

    public virtual void RotateUp()
    {
        InitializeRotate(Quaternion.Euler(90, 0, 0));
    }

    public virtual void RotateDown()
    {
        InitializeRotate(Quaternion.Euler(-90, 0, 0));
    }

    public virtual void RotateLeft()
    {
        InitializeRotate(Quaternion.Euler(0, 0, 90));
    }

    public virtual void RotateRight()
    {
        InitializeRotate(Quaternion.Euler(0, 0, -90));
    }

    public virtual void PrepareRotation()
    {
        if (Utils.CheckIfRotateObject(_ch.StepperTrans.eulerAngles.y + _ch.PlayerTrans.eulerAngles.y))
            handleUpDownChange = false;
        else
            handleUpDownChange = true;
    }

    public void BeforeRotation()
    {
        // Parenting makes the stepper follow the player through the animation. Both coroutines
        // clear the parent when they finish.
        _ch.StepperTrans.parent = _ch.PlayerTrans;
        _ch.ModificationsCounter++;
        _ch.StopCheckingControls();
    }

    public void AfterRotation()
    {
        _ch.StartCheckingControls();
    }

    public virtual void Rotate()
    {
        // Uses the same wrap as the move dispatch: an AcceDirection of 1 plus a camera offset of 3
        // gives 0, which calls RotateUp.
        int directionModificator = ((int)_ch.AcceDirection + _ch.CameraRotationModificator) % 4;
        if (directionModificator == 0)
            RotateUp();
        else if (directionModificator == 1)
            RotateRight();
        else if (directionModificator == 2)
            RotateDown();
        if (directionModificator == 3)
            RotateLeft();
    }

    protected IEnumerator ConductRotation(Quaternion endingRot)
    {
        float rotateStartingTime = Time.time;
        Quaternion startingStepperRot = _ch.PlayerTrans.rotation;
        Quaternion endingStepperRot = endingRot;

        float elapsedSinceRotate = 0f;

        while (elapsedSinceRotate < 1f)
        {
            yield return null;
            // This is the fraction of the animation done. Quaternion.Lerp clamps it to 1, so the
            // last frame lands exactly on the target before the loop exits.
            elapsedSinceRotate = (Time.time - rotateStartingTime) * rotateTimeModifier;
            _ch.PlayerTrans.rotation = Quaternion.Lerp(startingStepperRot, endingStepperRot, elapsedSinceRotate);
        }
        _ch.StepperTrans.parent = null;

        AfterRotation();
    }

    public void InitializeRotate(Quaternion rot)
    {
        AudioManager.Instance.PlayRotate();
        BeforeRotation();
        // Multiplying on the right applies the quarter turn about the player's own axes, not the
        // world axes.
        _ch.StartCoroutine(ConductRotation(_ch.PlayerTrans.rotation * rot));
    }

    protected void InitializeMove(Vector3 direction)
    {
        var newpos = _ch.PlayerTrans.position + (_ch.PlayerTrans.rotation * direction);
        // The probe runs from +0.1 to -0.1 on every axis around the target cell's centre. This
        // short diagonal detects a stepper in that cell, and if one is hit the move is dropped.
        Vector3 originOfRaycast = newpos + new Vector3(0.1f, 0.1f, 0.1f);
        var dir = (newpos + new Vector3(-0.1f, -0.1f, -0.1f)) - originOfRaycast;
        if (!Utils.CheckIfStepperOnTheWay(new Ray(originOfRaycast, dir)))
        {
            AudioManager.Instance.PlayMoveStepper();
            BeforeRotation();
            _ch.StartCoroutine(ConductMove(newpos));
        }
    }

    protected IEnumerator ConductMove(Vector3 endingPos)
    {
        float moveStartingTime = Time.time;
        Vector3 startingPosition = _ch.PlayerTrans.position;
        Vector3 endingPosition = endingPos;

        float elapsedSinceMove = 0f;

        while (elapsedSinceMove < 1f)
        {
            yield return null;
            elapsedSinceMove = (Time.time - moveStartingTime) * rotateTimeModifier;
            _ch.PlayerTrans.position = Vector3.Lerp(startingPosition, endingPosition, elapsedSinceMove);
        }
        _ch.StepperTrans.parent = null;

        AfterRotation();
    }
}
