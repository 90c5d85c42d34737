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
}
