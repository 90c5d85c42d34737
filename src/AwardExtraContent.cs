/*
 * Base for a reward's extra content, with empty virtual fitting and text hooks.
 */
using UnityEngine;

public class AwardExtraContent : MonoBehaviour
{
    public virtual void FitToBox(GameObject referenceObject)
    {

    }

    public virtual void SetText(int textID, float charSize, TextMeshWrapper.ColorTable color)
    { 

    }
}
