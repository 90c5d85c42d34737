/*
 * Base for extra award content; both hooks do nothing unless overridden.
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
