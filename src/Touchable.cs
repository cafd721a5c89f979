/*
 * Invisible UI graphic that accepts every raycast, so an area takes touches without drawing.
 */
using System.Collections.Generic;
using UnityEngine.UI;

public class Touchable : Graphic
{
    public override bool Raycast(UnityEngine.Vector2 sp, UnityEngine.Camera eventCamera)
    {

        return true;
    }

    /// <summary>
    /// Adds no vertices, so nothing is rendered.
    /// </summary>
    protected override void OnFillVBO(List<UnityEngine.UIVertex> vbo)
    {
    }
}
