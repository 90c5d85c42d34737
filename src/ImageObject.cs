using UnityEngine;

/// <summary>
/// A picture on the object's renderer: Initialize shows the texture of that name, and Scale is the picture's size.
/// </summary>
public class ImageObject : MonoBehaviour
{
	/// <summary>Width and height, as the object's local scale.</summary>
	public Vector2 Scale
	{
		get { return transform.localScale; }
		set { transform.localScale = new Vector3(value.x, value.y, transform.localScale.z); }
	}

	/// <summary>Shows the texture of that name from Resources.</summary>
	public virtual void Initialize(string name)
	{
		GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture>(name);
	}
}
