/*
 * Rotation controller that splits each direction by handleUpDownChange. Up and down use the base
 * rotation when it is true and InitializeMove forward or back when it is false. Left and right do
 * the reverse: InitializeMove left or right when true, the base rotation when false.
 */
using UnityEngine;

public class ForwardRotate : AbstractRotateControl
{
    public ForwardRotate(ControlHandler mb)
    {
        _ch = mb;
    }

    public override void RotateUp()
    {
        if (handleUpDownChange)
        {
            base.RotateUp();
        }
        else
        {
            InitializeMove(Vector3.forward);
        }

        
    }

    public override void RotateDown()
    {
        if(handleUpDownChange)
        {
            base.RotateDown();
        }
        else
        {
            InitializeMove(Vector3.back);
        }
        
    }

    public override void RotateLeft()
    {
        if(handleUpDownChange)
        {
            InitializeMove(Vector3.left);
        }
        else
        {
            base.RotateLeft();
        }
       
    }

    public override void RotateRight()
    {
        if (handleUpDownChange)
        {
            InitializeMove(Vector3.right);
        }
        else
        {
            base.RotateRight();
        }
        
    }
}
