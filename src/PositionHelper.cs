using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Layout of menu elements on an orthographic camera. An anchor is a point of an object's box given as
/// a fraction of the box on each axis: (0, 0, z) is the left bottom corner, (1, 1, z) the right top one
/// and 0.5 the middle, so Center is (0.5, 0.5, 0.5). Anchors outside 0..1 lie outside the box.
/// Where a method is given no axes it works on X and Y.
/// </summary>
public static class PositionHelper
{
	public delegate Vector3 GetSizeDelegate(GameObject go);
	public delegate Vector3 GetCenterDelegate(GameObject go);
	public delegate void MoveDelegate(GameObject go, Vector3 v, params Axis[] axes);
	public delegate void ResizeDelegate(GameObject go, Vector3 v, params Axis[] axes);

	/// <summary>The older axis list of the extension calls; None adds no axis.</summary>
	public enum PositionTokens
	{
		None,
		X,
		Y
	}

	/// <summary>The older named anchors; each stands for the anchor of the same name.</summary>
	public enum PositionType
	{
		Center
	}

	public static readonly Vector3 Center = new Vector3(0.5f, 0.5f, 0.5f);
	public static readonly Vector3 Left = new Vector3(0f, 0.5f, 0.5f);
	public static readonly Vector3 Right = new Vector3(1f, 0.5f, 0.5f);
	public static readonly Vector3 Top = new Vector3(0.5f, 1f, 0.5f);
	public static readonly Vector3 Bottom = new Vector3(0.5f, 0f, 0.5f);
	public static readonly Vector3 LeftTop = new Vector3(0f, 1f, 0.5f);
	public static readonly Vector3 LeftBottom = new Vector3(0f, 0f, 0.5f);
	public static readonly Vector3 RightTop = new Vector3(1f, 1f, 0.5f);
	public static readonly Vector3 RightBottom = new Vector3(1f, 0f, 0.5f);

	private static readonly Vector3[] PositionTypeAnchors = { Center };
	private static readonly Axis[] PlaneAxes = { Axis.X, Axis.Y };

	// ---- Measuring ----

	/// <summary>The size of the object's renderer bounds.</summary>
	public static Vector3 GetSize(this GameObject obj) { return GetSizeFromBounds(obj); }

	/// <summary>The world rectangle that the orthographic camera sees.</summary>
	public static Vector3 GetSize(Camera camera) { return GetSizeFromCamera(camera.gameObject); }

	public static Vector3 GetSizeFromBounds(GameObject obj) { return RendererBounds(obj).size; }
	public static Vector3 GetCenterFromBounds(GameObject obj) { return RendererBounds(obj).center; }

	/// <summary>The touch box is the object's collider.</summary>
	public static Vector3 GetSizeFromTouchbox(GameObject obj) { return TouchBounds(obj).size; }
	public static Vector3 GetCenterFromTouchbox(GameObject obj) { return TouchBounds(obj).center; }

	/// <summary>The bounds of the renderers under the object, leaving out its own.</summary>
	public static Vector3 GetSizeFromChildren(GameObject obj) { return ChildrenBounds(obj).size; }
	public static Vector3 GetCenterFromChildren(GameObject obj) { return ChildrenBounds(obj).center; }

	public static Vector3 GetCompoundSize(GameObject obj) { return GetCompoundBounds(obj, false).size; }
	public static Vector3 GetCompoundSize(GameObject obj, bool includeInactive) { return GetCompoundBounds(obj, includeInactive).size; }
	public static Vector3 GetCompoundCenter(GameObject obj) { return GetCompoundBounds(obj, false).center; }

	/// <summary>The bounds of the object's renderer and of every renderer under it.</summary>
	public static Bounds GetCompoundBounds(GameObject obj, bool includeInactive)
	{
		return Encapsulate(obj, obj.GetComponentsInChildren<Renderer>(includeInactive));
	}

	/// <summary>A size of one on each axis: the scale vector given with it is then the size itself.</summary>
	public static Vector3 GetUnitSize(GameObject obj) { return Vector3.one; }

	public static Vector3 GetCenterFromPosition(GameObject obj) { return obj.transform.position; }

	/// <summary>The view of the object's orthographic camera: 2 * orthographicSize high, aspect times that wide, flat.</summary>
	public static Vector3 GetSizeFromCamera(GameObject obj)
	{
		Camera camera = obj.GetComponent<Camera>();
		float height = 2f * camera.orthographicSize;
		return new Vector3(height * camera.aspect, height, 0f);
	}

	// ---- Points ----

	/// <summary>The centre of the object's renderer bounds.</summary>
	public static Vector3 GetPosition(GameObject obj) { return GetPosition(obj, Center); }

	/// <summary>The world point of the anchor on the object's renderer bounds.</summary>
	public static Vector3 GetPosition(this GameObject obj, Vector3 anchor)
	{
		return GetPosition(obj, GetSizeFromBounds, GetCenterFromBounds, anchor);
	}

	public static Vector3 GetPosition(GameObject obj, GetSizeDelegate size, GetCenterDelegate center, Vector3 anchor)
	{
		return center(obj) + Vector3.Scale(anchor - Center, size(obj));
	}

	/// <summary>Where the world position lies in the camera's view, as an anchor (0..1 on X and Y).</summary>
	public static Vector3 GetRelativePosition(Camera camera, Vector3 position)
	{
		Vector3 size = GetSize(camera);
		Vector3 offset = position - camera.transform.position;
		return new Vector3(offset.x / size.x + Center.x, offset.y / size.y + Center.y, Center.z);
	}

	// ---- Placing ----

	/// <summary>Moves the object so that its anchor lands on the target's anchor, along the axes only.</summary>
	public static void AdjustElement(this GameObject obj, Vector3 anchor, GameObject target, Vector3 targetAnchor, params Axis[] axes)
	{
		AdjustElement(obj, anchor, GetSizeFromBounds, GetCenterFromBounds, target, targetAnchor, GetSizeFromBounds, GetCenterFromBounds, Move, axes);
	}

	public static void AdjustElement(this GameObject obj, Vector3 anchor, Camera camera, Vector3 targetAnchor, params Axis[] axes)
	{
		AdjustElement(obj, anchor, GetSizeFromBounds, GetCenterFromBounds, camera.gameObject, targetAnchor, GetSizeFromCamera, GetCenterFromPosition, Move, axes);
	}

	public static void AdjustElement(GameObject obj, PositionType type, GameObject target, PositionType targetType, params Axis[] axes)
	{
		AdjustElement(obj, PositionTypeAnchors[(int)type], target, PositionTypeAnchors[(int)targetType], axes);
	}

	public static void AdjustElement(GameObject obj, PositionType type, Camera camera, Vector3 targetAnchor, params Axis[] axes)
	{
		AdjustElement(obj, PositionTypeAnchors[(int)type], camera, targetAnchor, axes);
	}

	public static void AdjustElement(this GameObject obj, Vector3 anchor, GameObject target, Vector3 targetAnchor, PositionTokens token, params PositionTokens[] tokens)
	{
		Axis[] axes = ToAxes(token, tokens);
		if (axes.Length > 0) AdjustElement(obj, anchor, target, targetAnchor, axes);
	}

	public static void AdjustElement(this GameObject obj, Vector3 anchor, GetSizeDelegate size, GetCenterDelegate center,
		GameObject target, Vector3 targetAnchor, GetSizeDelegate targetSize, GetCenterDelegate targetCenter, MoveDelegate move, params Axis[] axes)
	{
		axes = OrPlane(axes);
		move(obj, GetAdjustElement(obj, anchor, size, center, target, targetAnchor, targetSize, targetCenter, axes), axes);
	}

	/// <summary>AdjustElement measuring the object by its compound bounds (itself and everything under it).</summary>
	public static void AdjustCompound(this GameObject obj, Vector3 anchor, GameObject target, Vector3 targetAnchor, params Axis[] axes)
	{
		AdjustElement(obj, anchor, GetCompoundSize, GetCompoundCenter, target, targetAnchor, GetSizeFromBounds, GetCenterFromBounds, Move, axes);
	}

	public static void AdjustCompound(this GameObject obj, Vector3 anchor, GameObject target, Vector3 targetAnchor, PositionTokens token, params PositionTokens[] tokens)
	{
		Axis[] axes = ToAxes(token, tokens);
		if (axes.Length > 0) AdjustCompound(obj, anchor, target, targetAnchor, axes);
	}

	/// <summary>AdjustElement measuring the object by its touch box.</summary>
	public static void AdjustButton(this GameObject obj, Vector3 anchor, GameObject target, Vector3 targetAnchor, params Axis[] axes)
	{
		AdjustElement(obj, anchor, GetSizeFromTouchbox, GetCenterFromTouchbox, target, targetAnchor, GetSizeFromBounds, GetCenterFromBounds, Move, axes);
	}

	public static void AdjustButton(this GameObject obj, Vector3 anchor, GameObject target, Vector3 targetAnchor, PositionTokens token, params PositionTokens[] tokens)
	{
		Axis[] axes = ToAxes(token, tokens);
		if (axes.Length > 0) AdjustButton(obj, anchor, target, targetAnchor, axes);
	}

	/// <summary>The shift that AdjustElement would apply: zero on the axes not given.</summary>
	public static Vector3 GetAdjustElement(GameObject obj, Vector3 anchor, GameObject target, Vector3 targetAnchor, params Axis[] axes)
	{
		return GetAdjustElement(obj, anchor, GetSizeFromBounds, GetCenterFromBounds, target, targetAnchor, GetSizeFromBounds, GetCenterFromBounds, axes);
	}

	public static Vector3 GetAdjustElement(GameObject obj, Vector3 anchor, Camera camera, Vector3 targetAnchor, params Axis[] axes)
	{
		return GetAdjustElement(obj, anchor, GetSizeFromBounds, GetCenterFromBounds, camera.gameObject, targetAnchor, GetSizeFromCamera, GetCenterFromPosition, axes);
	}

	public static Vector3 GetAdjustElement(GameObject obj, Vector3 anchor, GetSizeDelegate size, GetCenterDelegate center,
		GameObject target, Vector3 targetAnchor, GetSizeDelegate targetSize, GetCenterDelegate targetCenter, params Axis[] axes)
	{
		Vector3 shift = GetPosition(target, targetSize, targetCenter, targetAnchor) - GetPosition(obj, size, center, anchor);
		Vector3 result = Vector3.zero;
		foreach (Axis axis in OrPlane(axes)) result[(int)axis] = shift[(int)axis];
		return result;
	}

	/// <summary>Shifts the object's world position by the vector, along the axes only.</summary>
	public static void Move(GameObject obj, Vector3 shift, params Axis[] axes)
	{
		Vector3 position = obj.transform.position;
		foreach (Axis axis in OrPlane(axes)) position[(int)axis] += shift[(int)axis];
		obj.transform.position = position;
	}

	// ---- Sizing ----

	/// <summary>Scales the object so that its size on each axis is the target's size times the scale there; returns the factor.</summary>
	public static Vector3 AdjustSize(this GameObject obj, GameObject target, Vector3 scale, params Axis[] axes)
	{
		return AdjustSize(obj, GetSizeFromBounds, target, GetSizeFromBounds, scale, Resize, axes);
	}

	public static Vector3 AdjustSize(GameObject obj, Camera camera, Vector3 scale, params Axis[] axes)
	{
		return AdjustSize(obj, GetSizeFromBounds, camera.gameObject, GetSizeFromCamera, scale, Resize, axes);
	}

	public static Vector3 AdjustSize(GameObject obj, GetSizeDelegate size, GameObject target, GetSizeDelegate targetSize, Vector3 scale, ResizeDelegate resize, params Axis[] axes)
	{
		axes = OrPlane(axes);
		Vector3 current = size(obj), wanted = Vector3.Scale(targetSize(target), scale), factor = Vector3.one;
		foreach (Axis axis in axes) factor[(int)axis] = wanted[(int)axis] / current[(int)axis];
		resize(obj, factor, axes);
		return factor;
	}

	/// <summary>
	/// Scales the object on all the axes by one factor, the one that makes its size on the measured axis
	/// the target's size there times the scale; returns the factor (one on the other axes).
	/// </summary>
	public static Vector3 AdjustSizePerserveAspect(this GameObject obj, GameObject target, Axis axis, float scale, params Axis[] axes)
	{
		return AdjustSizePerserveAspect(obj, GetSizeFromBounds, target, GetSizeFromBounds, axis, scale, Resize, axes);
	}

	public static Vector3 AdjustSizePerserveAspect(GameObject obj, Camera camera, Axis axis, float scale, params Axis[] axes)
	{
		return AdjustSizePerserveAspect(obj, GetSizeFromBounds, camera.gameObject, GetSizeFromCamera, axis, scale, Resize, axes);
	}

	public static Vector3 AdjustSizePerserveAspect(this GameObject obj, GameObject target, Axis axis, float scale, PositionTokens token, params PositionTokens[] tokens)
	{
		Axis[] axes = ToAxes(token, tokens);
		return axes.Length > 0 ? AdjustSizePerserveAspect(obj, target, axis, scale, axes) : Vector3.one;
	}

	public static Vector3 AdjustSizePerserveAspect(GameObject obj, GetSizeDelegate size, GameObject target, GetSizeDelegate targetSize, Axis axis, float scale, ResizeDelegate resize, params Axis[] axes)
	{
		axes = OrPlane(axes);
		Vector3 factor = AspectFactor(size(obj), targetSize(target), axis, scale, axes);
		resize(obj, factor, axes);
		return factor;
	}

	/// <summary>The factor AdjustSizePerserveAspect would apply, without applying it.</summary>
	public static Vector3 GetAdjustSizePerserveAspect(GameObject obj, GameObject target, Axis axis, float scale, params Axis[] axes)
	{
		return AspectFactor(GetSizeFromBounds(obj), GetSizeFromBounds(target), axis, scale, OrPlane(axes));
	}

	/// <summary>Scales the object to the world width, keeping its aspect.</summary>
	public static void AdjustWidth(GameObject obj, float width)
	{
		AdjustSizePerserveAspect(obj, GetSizeFromBounds, obj, GetUnitSize, Axis.X, width, Resize);
	}

	/// <summary>Scales the object to the world height, keeping its aspect.</summary>
	public static void AdjustHeight(GameObject obj, float height)
	{
		AdjustSizePerserveAspect(obj, GetSizeFromBounds, obj, GetUnitSize, Axis.Y, height, Resize);
	}

	/// <summary>Multiplies the object's local scale by the factor, along the axes only.</summary>
	public static void Resize(GameObject obj, Vector3 factor, params Axis[] axes)
	{
		obj.transform.localScale = Scaled(obj.transform.localScale, factor, axes);
	}

	/// <summary>Multiplies the scale of the object's tk2dSprite by the factor, along the axes only.</summary>
	public static void Resizetk2dSprite(GameObject obj, Vector3 factor, params Axis[] axes)
	{
		tk2dSprite sprite = obj.GetComponent<tk2dSprite>();
		sprite.scale = Scaled(sprite.scale, factor, axes);
	}

	// ---- Shared ----

	private static Axis[] OrPlane(Axis[] axes) { return axes.Length == 0 ? PlaneAxes : axes; }

	private static Axis[] ToAxes(PositionTokens token, PositionTokens[] tokens)
	{
		var all = new List<PositionTokens> { token };
		all.AddRange(tokens);
		var axes = new List<Axis>();
		foreach (PositionTokens t in all)
			if (t != PositionTokens.None) axes.Add(t == PositionTokens.X ? Axis.X : Axis.Y);
		return axes.ToArray();
	}

	private static Vector3 AspectFactor(Vector3 current, Vector3 target, Axis axis, float scale, Axis[] axes)
	{
		float ratio = scale * target[(int)axis] / current[(int)axis];
		Vector3 factor = Vector3.one;
		foreach (Axis a in axes) factor[(int)a] = ratio;
		return factor;
	}

	private static Vector3 Scaled(Vector3 value, Vector3 factor, Axis[] axes)
	{
		foreach (Axis axis in OrPlane(axes)) value[(int)axis] *= factor[(int)axis];
		return value;
	}

	/// <summary>The renderer's bounds; an object without one (a camera, a menu root) is a point at its position.</summary>
	private static Bounds RendererBounds(GameObject obj)
	{
		Renderer renderer = obj.GetComponent<Renderer>();
		return renderer != null ? renderer.bounds : new Bounds(obj.transform.position, Vector3.zero);
	}

	/// <summary>The collider's bounds; an object without one is a point at its position.</summary>
	private static Bounds TouchBounds(GameObject obj)
	{
		Collider collider = obj.GetComponent<Collider>();
		return collider != null ? collider.bounds : new Bounds(obj.transform.position, Vector3.zero);
	}

	private static Bounds ChildrenBounds(GameObject obj)
	{
		var renderers = new List<Renderer>();
		foreach (Transform child in obj.transform) renderers.AddRange(child.GetComponentsInChildren<Renderer>(false));
		return Encapsulate(obj, renderers);
	}

	/// <summary>The bounds around all the renderers; a point at the object's position when there is none.</summary>
	private static Bounds Encapsulate(GameObject obj, IEnumerable<Renderer> renderers)
	{
		Bounds? result = null;
		foreach (Renderer renderer in renderers)
		{
			if (result == null) result = renderer.bounds;
			else { Bounds b = result.Value; b.Encapsulate(renderer.bounds); result = b; }
		}
		return result ?? new Bounds(obj.transform.position, Vector3.zero);
	}
}
