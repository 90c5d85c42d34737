/*
 * Holds a rectangle's position, size and shape kind in public fields that the constructor sets and
 * any caller may change later.
 */
using UnityEngine;

public class Cutout
{
    public float x, y;
    public float width, height;
    public CutoutShape type;

    public Cutout(float xPosition, float yPosition, float width, float height, CutoutShape shape)
    {
        x = xPosition;
        y = yPosition;
        this.width = width;
        this.height = height;
        type = shape;
    }

}
