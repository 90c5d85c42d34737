/*
 * Base for a reward's extra content, with empty virtual fitting, text and special-badge hooks.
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

    public virtual void SetSpecial(string specialText)
    {

    }
}
