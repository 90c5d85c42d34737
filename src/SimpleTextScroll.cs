using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts (and other objects that go with them) that the player drags up and down inside the touch box,
/// between a top and a bottom edge whose masks hide what is scrolled out. An ornament follows the end of
/// the content. NotifyContentChanged must be called after the content changes: it measures the content
/// again and scrolls back to the top.
/// </summary>
public class SimpleTextScroll : MenuElement
{
	[Serializable]
	public class Edge
	{
		public GameObject Mask;
		public GameObject Border;
	}

	public Edge TopEdge;
	public Edge BottomEdge;
	public TextMeshWrapper[] Texts;
	public GameObject[] OtherElements;
	public GameObject EndingOrnament;

	/// <summary>The space between the end of the content and the ornament's centre.</summary>
	public float ornamentEndYOffset;

	private readonly List<Transform> content = new List<Transform>();
	private readonly List<Vector3> restPositions = new List<Vector3>();
	private float contentHeight;
	private float offset;
	private bool isPressed;
	private float lastY;

	private GameObject ornamentAnimationOwner;
	private Color ornamentFrom;
	private Color ornamentTo;
	private float ornamentTime;
	private float ornamentElapsed;

	void Update()
	{
		if (ornamentAnimationOwner == null)
		{
			return;
		}
		ornamentElapsed += Time.deltaTime;
		float t = ornamentTime > 0f ? Mathf.Clamp01(ornamentElapsed / ornamentTime) : 1f;
		ColorHelper.SetColor(EndingOrnament, Color.Lerp(ornamentFrom, ornamentTo, t));
		if (t >= 1f)
		{
			ornamentAnimationOwner = null;
		}
	}

	public override bool CheckEvent(MenuEvent e)
	{
		if (e.Type == MenuEventType.Press)
		{
			return !isPressed && IsInTouchBox(e.WorldPosition.x, e.WorldPosition.y);
		}
		return isPressed && (e.Type == MenuEventType.Move || e.Type == MenuEventType.Release);
	}

	public override void ProcessEvent(MenuEvent e)
	{
		if (e.Type == MenuEventType.Press)
		{
			isPressed = true;
		}
		else
		{
			ScrollTo(offset + e.WorldPosition.y - lastY);
			isPressed = e.Type != MenuEventType.Release;
		}
		lastY = e.WorldPosition.y;
	}

	/// <summary>Measures the texts and other elements again, puts the ornament after them and scrolls to the top.</summary>
	public void NotifyContentChanged()
	{
		ScrollTo(0f);
		content.Clear();
		restPositions.Clear();
		float top = float.MinValue, bottom = float.MaxValue;
		List<GameObject> objects = new List<GameObject>();
		foreach (TextMeshWrapper text in Texts)
		{
			if (text != null)
			{
				objects.Add(text.gameObject);
			}
		}
		foreach (GameObject other in OtherElements)
		{
			if (other != null)
			{
				objects.Add(other);
			}
		}
		foreach (GameObject obj in objects)
		{
			content.Add(obj.transform);
			restPositions.Add(transform.InverseTransformPoint(obj.transform.position));
			Bounds bounds = PositionHelper.GetCompoundBounds(obj, false);
			top = Mathf.Max(top, bounds.max.y);
			bottom = Mathf.Min(bottom, bounds.min.y);
		}
		contentHeight = objects.Count > 0 ? top - bottom : 0f;
		if (EndingOrnament != null && objects.Count > 0)
		{
			EndingOrnament.transform.position = new Vector3(EndingOrnament.transform.position.x, bottom + ornamentEndYOffset, EndingOrnament.transform.position.z);
			content.Add(EndingOrnament.transform);
			restPositions.Add(transform.InverseTransformPoint(EndingOrnament.transform.position));
		}
	}

	public void SetEndOrnamentState(bool visible)
	{
		EndingOrnament.SetActive(visible);
	}

	/// <summary>Sets the fade of the ornament's shader: where it starts and ends fading, its centre, and its colour.</summary>
	public void SetEndOrnamentShaderParameters(float maxFadeDistance, float minFadeDistance, float centerOffset, Color color)
	{
		Material material = EndingOrnament.GetComponent<Renderer>().material;
		material.SetFloat("_MaxFadeDistance", maxFadeDistance);
		material.SetFloat("_MinFadeDistance", minFadeDistance);
		material.SetFloat("_CenterOffset", centerOffset);
		material.color = color;
	}

	/// <summary>Fades the ornament's colour from one colour to the other; the fade stops if the owner is destroyed.</summary>
	public void EndOrnamentAnimateShow(Color from, Color to, float time, GameObject owner)
	{
		ornamentFrom = from;
		ornamentTo = to;
		ornamentTime = time;
		ornamentElapsed = 0f;
		ornamentAnimationOwner = owner;
		ColorHelper.SetColor(EndingOrnament, from);
	}

	/// <summary>Moves the content up by the offset, kept between the top and the point where the end shows.</summary>
	private void ScrollTo(float offset)
	{
		this.offset = Mathf.Clamp(offset, 0f, Mathf.Max(0f, contentHeight - TouchBoxHeight));
		for (int i = 0; i < content.Count; i++)
		{
			if (content[i] != null)
			{
				content[i].position = transform.TransformPoint(restPositions[i]) + this.offset * Vector3.up;
			}
		}
	}
}
