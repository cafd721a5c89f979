/*
 * Rotation controller that allows one axis at a time. Up and down reach the base rotation only
 * when handleUpDownChange is true, and left and right only when it is false.
 */
using UnityEngine;

public class HalfRotate : AbstractRotateControl
{
    public HalfRotate(ControlHandler mb)
    {
        _ch = mb;
    }

    public override void RotateUp()
    {
        if(handleUpDownChange)
        {
            base.RotateUp();
        }
        
    }

    public override void RotateDown()
    {
        if (handleUpDownChange)
        {
            base.RotateDown();
        }
       
    }

    public override void RotateLeft()
    {
        if(!handleUpDownChange)
        {
            base.RotateLeft();
        }
        
    }

    public override void RotateRight()
    {
        if (!handleUpDownChange)
        {
            base.RotateRight();
        }
        
    }
}
