/*
 * Maps the pending swipe to one of four abstract moves, shifted by the camera's rotation so that
 * directions stay relative to the view. Subclasses supply the actual moves.
 */
using UnityEngine;

public abstract class AbstractMoveControl
{
    protected static float moveTimeModifier;
    static AbstractMoveControl()
    {
        moveTimeModifier = Utils.GetTimeMultiplayer(Constants.MoveTimeInSeconds);
    }

    public abstract void MoveUp();

    public abstract void MoveDown();

    public abstract void MoveLeft();

    public abstract void MoveRight();

    public virtual void Move()
    {
        // The sum wraps into 0..3. A swipe value of 3 plus a camera offset of 2 gives 5 % 4 = 1,
        // which calls MoveRight.
        int directionModificator = ((int)ControlHandler.Instance.SwipeDirection + 
            ControlHandler.Instance.CameraRotationModificator) % 4;

        ControlHandler.Instance.SwipeDirection = SwipeDir.none;

        if (directionModificator == 0)
            MoveUp();
        else if (directionModificator == 1)
            MoveRight();
        else if (directionModificator == 2)
            MoveDown();
        if (directionModificator == 3)
            MoveLeft();
    }
}
