/*
 * Base for per-tile behaviours: BeforeMove runs as the player steps on, AfterLeave when the player
 * leaves.
 */
using UnityEngine;

public abstract class IStepperBehaviour : MonoBehaviour
{
    public abstract void BeforeMove();

    public abstract void AfterLeave();
}
