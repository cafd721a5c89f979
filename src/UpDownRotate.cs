/*
 * Rotation controller that reads AcceDirection itself. up calls InitializeMove up and down
 * calls it down; any other value does nothing, and left and right are ignored.
 */
using UnityEngine;

public class UpDownRotate : AbstractRotateControl
{
    public UpDownRotate(ControlHandler mb)
    {
        _ch = mb;
    }

    public override void Rotate()
    {        
        switch (_ch.AcceDirection)
        {            
            case AcceDirections.up: RotateUp(); break;
            case AcceDirections.down: RotateDown(); break;
        }
    }

    public override void RotateUp()
    {
        InitializeMove(Vector3.up);
    }

    public override void RotateDown()
    {
        InitializeMove(Vector3.down);
    }
	
	public override void RotateLeft()
	{
		return;
	}
	
	public override void RotateRight()
	{
		return;
	}
}
