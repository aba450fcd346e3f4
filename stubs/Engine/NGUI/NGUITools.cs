// Stand-in for NGUI's NGUITools: the helpers the scripts call (component lookup/adding, widget colliders).
using UnityEngine;

public static class NGUITools
{
	// The object's component of type T, added first if the object has none.
	public static T AddMissingComponent<T>(this GameObject go) where T : Component
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		return comp;
	}

	// The component of type T on the object or its nearest ancestor.
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
		{
			T comp = t.gameObject.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	// Sizes the object's box collider to its widget.
	public static void UpdateWidgetCollider(GameObject go)
	{
		if (go == null) return;
		BoxCollider box = go.GetComponent<BoxCollider>();
		UIWidget w = go.GetComponent<UIWidget>();
		if (box == null || w == null) return;
		box.size = new Vector3(w.width, w.height, box.size.z);
	}
}
