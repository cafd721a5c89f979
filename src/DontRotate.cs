/*
 * Rotation controller whose four direction handlers are all empty, so a tilt on this kind of
 * stepper turns nothing.
 */
using UnityEngine;

public class DontRotate : AbstractRotateControl
{
    public DontRotate(ControlHandler mb)
    {
        _ch = mb;
    }

    public override void RotateUp()
    {
        
    }

    public override void RotateDown()
    {
        
    }

    public override void RotateLeft()
    {
        
    }

    public override void RotateRight()
    {
        
    }
}
