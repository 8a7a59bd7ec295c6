using UnityEngine;

public static class ExtensionMethods
{
	public static Vector2 ToVector2(this Vector3 v)
	{
		return new Vector2(v.x, v.y);
	}

	public static Vector3 ToVector3(this Vector2 v, float z = 0)
	{
		return new Vector3(v.x, v.y, z);
	}

	public static RectTransform rectTransform(this GameObject obj)
	{
		return obj.transform as RectTransform;
	}

	public static RectTransform rectTransform(this Component component)
	{
		return component.transform as RectTransform;
	}

	/// <summary>
	/// The rect moved by the transform's world position. Scale and rotation are not applied.
	/// </summary>
	public static Rect GetWorldRect(this RectTransform rt)
	{
		Rect r = rt.rect;
		return new Rect(r.xMin + rt.position.x, r.yMin + rt.position.y, r.width, r.height);
	}

	/// <summary>
	/// The smallest rect holding both rects.
	/// </summary>
	public static Rect Combine(this Rect a, Rect b)
	{
		return Rect.MinMaxRect(Mathf.Min(a.xMin, b.xMin), Mathf.Min(a.yMin, b.yMin), Mathf.Max(a.xMax, b.xMax), Mathf.Max(a.yMax, b.yMax));
	}
}
