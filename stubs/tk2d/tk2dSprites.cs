// Stand-in for 2D Toolkit (tk2d): sprites and text meshes. They hold their values; nothing is drawn. Not the real library.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A sprite of a sprite collection. Ids are given by name: the first name asked for gets 0, the
/// next new name 1, and so on; a name always gives the same id.
/// </summary>
public class tk2dBaseSprite : MonoBehaviour
{
	static readonly Dictionary<string, int> spriteIds = new Dictionary<string, int>();

	public Color color = Color.white;
	public int spriteId;

	public int GetSpriteIdByName(string name)
	{
		int id;
		if (!spriteIds.TryGetValue(name, out id))
		{
			id = spriteIds.Count;
			spriteIds[name] = id;
		}
		return id;
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
}

public class tk2dClippedSprite : tk2dBaseSprite
{
}

/// <summary>
/// A text label: holds its text and colour.
/// </summary>
public class tk2dTextMesh : MonoBehaviour
{
	public string text = string.Empty;
	public Color color = Color.white;

	/// <summary>
	/// Builds the mesh from the current text; there is no mesh here, so it has nothing to do.
	/// </summary>
	public void Commit()
	{
	}
}
