using UnityEngine;

public static class TransformExtensions
{
    /// <summary>
    /// Recursively applies the layer to this object and every descendant.
    /// </summary>
    public static void SetLayer(this Transform trans, int layer)
    {
        trans.gameObject.layer = layer;
        foreach (Transform trans1 in trans)
            trans1.SetLayer(layer);
    }

    /// <summary>
    /// Turns the object by angle (radians) about its local axis through a point given in its local coordinates, so
    /// that the point stays where it is.
    /// </summary>
    public static void RotateAroundLocalPerservePoint(this Transform trans, Vector3 localAxis, float angle, Vector3 localPoint)
    {
        trans.RotateAround(trans.TransformPoint(localPoint), trans.TransformDirection(localAxis), angle * Mathf.Rad2Deg);
    }
}
