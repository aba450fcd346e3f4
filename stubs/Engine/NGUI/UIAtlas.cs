// Stand-in for NGUI's UIAtlas: a named sheet of sprites; only the sprite names are kept.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public List<string> spriteNames = new List<string>();

	// Names of the atlas's sprites that start with the prefix, in name order.
	public List<string> GetListOfSprites(string prefix)
	{
		List<string> list = new List<string>();
		for (int i = 0; i < spriteNames.Count; i++)
			if (string.IsNullOrEmpty(prefix) || spriteNames[i].StartsWith(prefix, System.StringComparison.Ordinal)) list.Add(spriteNames[i]);
		list.Sort(System.StringComparer.Ordinal);
		return list;
	}
}
