/*
 * Describes an axis-aligned rectangle by its lower and upper corners plus a shape kind, and tests
 * whether a point falls within it.
 */
using UnityEngine;

[System.Serializable]
public class Figure
{
    public Vector2 min;
    public Vector2 max;
    public CutoutShape type;

    public Figure(Vector2 minBounds, Vector2 maxBounds, CutoutShape figureType = CutoutShape.None)
    {
        min = minBounds;
        max = maxBounds;
        type = figureType;
    }

    public bool isInside(Vector2 tested)
    {
        // Every edge is inclusive, so a point on min or max counts as inside; if min exceeds max
        // on either axis, no point passes.
        return
            tested.x >= min.x &&
            tested.x <= max.x &&
            tested.y >= min.y &&
            tested.y <= max.y;
    }
}
