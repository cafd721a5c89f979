/*
 * Rotation controller that never rotates a tile itself. When handleUpDownChange is false, up and
 * down call InitializeMove forward or back; when it is true, left and right call InitializeMove
 * left or right. The other pair is ignored.
 */
using UnityEngine;

public class ForwardDontRotate : AbstractRotateControl
{
    public ForwardDontRotate(ControlHandler mb)
    {
        _ch = mb;
    }

    public override void RotateUp()
    {
        if (!handleUpDownChange)
        {
            InitializeMove(Vector3.forward);
        }

        
    }

    public override void RotateDown()
    {
        if (!handleUpDownChange)
        {
            InitializeMove(Vector3.back);
        }
        
    }

    public override void RotateLeft()
    {
        if (handleUpDownChange)
        {
            InitializeMove(Vector3.left);
        }
        
    }

    public override void RotateRight()
    {
        if (handleUpDownChange)
        {
            InitializeMove(Vector3.right);
        }
        
    }
}
