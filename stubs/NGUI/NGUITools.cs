// Stand-in for the NGUI library: NGUITools, helpers for building and querying UI objects.
using UnityEngine;

public static class NGUITools
{
	/// <summary>
	/// Instantiates <paramref name="prefab"/> as a child of <paramref name="parent"/>, with local
	/// position zero, no rotation, scale one and the parent's layer.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = UnityEngine.Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.SetParent(parent.transform);
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>
	/// The first T on <paramref name="go"/> or on one of its parents, or null.
	/// </summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null)
		{
			return null;
		}
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null)
			{
				return comp;
			}
		}
		return null;
	}

	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	/// <summary>
	/// Tells the widgets under <paramref name="go"/> that their parent changed. Nothing is drawn
	/// here, so there is nothing to rebuild.
	/// </summary>
	public static void MarkParentAsChanged(GameObject go)
	{
	}

	/// <summary>
	/// The corners of the camera's view in world space at its near plane: bottom-left, top-left,
	/// top-right, bottom-right.
	/// </summary>
	public static Vector3[] GetWorldCorners(this Camera cam)
	{
		float z = cam.nearClipPlane;
		return new Vector3[]
		{
			cam.ViewportToWorldPoint(new Vector3(0f, 0f, z)),
			cam.ViewportToWorldPoint(new Vector3(0f, 1f, z)),
			cam.ViewportToWorldPoint(new Vector3(1f, 1f, z)),
			cam.ViewportToWorldPoint(new Vector3(1f, 0f, z)),
		};
	}
}
