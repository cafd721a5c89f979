/*
 * Rotation controller that keeps the base rotations but skips rotation preparation.
 */
using UnityEngine;

public class NormalRotate : AbstractRotateControl
{
    public NormalRotate(ControlHandler mb)
    {
        _ch = mb;
    }

    public override void PrepareRotation()
    {
        
    }
}
