// Stand-in for the 2D Toolkit plug-in: sprites, sliced sprites and sprite collections. No art
// ships, so a sprite is its name: the state (sprite name, colour, scale, dimensions) is kept so a
// test reads what the player would see.
using System.Collections.Generic;
using UnityEngine;

/// <summary>One sprite of a collection; only its name is known (blank placeholder art).</summary>
public class tk2dSpriteDefinition
{
	public string name;
	public Bounds bounds = new Bounds(Vector3.zero, Vector3.zero);

	public tk2dSpriteDefinition(string name) { this.name = name; }

	public Bounds GetBounds() { return bounds; }
}

/// <summary>
/// The sprite sheet: sprite ids are positions in <see cref="spriteDefinitions"/>. Id 0 is a blank
/// placeholder, so a name that is not in the sheet gets id 0 as in 2D Toolkit. Names join the sheet
/// when a sprite shows them, or when the host adds them.
/// </summary>
public class tk2dSpriteCollectionData : MonoBehaviour
{
	/// <summary>The one sheet every sprite uses unless given another.</summary>
	public static readonly tk2dSpriteCollectionData shared = new tk2dSpriteCollectionData();

	public List<tk2dSpriteDefinition> spriteDefinitions = new List<tk2dSpriteDefinition> { new tk2dSpriteDefinition("") };

	public int GetSpriteIdByName(string name)
	{
		for (int i = 0; i < spriteDefinitions.Count; i++)
			if (spriteDefinitions[i].name == name) return i;
		return 0;
	}

	/// <summary>Returns the sprite with this name, adding it to the sheet when absent.</summary>
	public tk2dSpriteDefinition Add(string name)
	{
		int id = GetSpriteIdByName(name);
		if (id != 0 || name == "") return spriteDefinitions[id];
		tk2dSpriteDefinition def = new tk2dSpriteDefinition(name);
		spriteDefinitions.Add(def);
		return def;
	}
}

/// <summary>Shared sprite state of tk2dSprite and tk2dSlicedSprite.</summary>
public class tk2dBaseSprite : MonoBehaviour
{
	/// <summary>Name of the sprite shown (prefabs set it).</summary>
	public string spriteName = "";
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public tk2dSpriteCollectionData Collection = tk2dSpriteCollectionData.shared;

	public tk2dSpriteDefinition CurrentSprite { get { return Collection.Add(spriteName ?? ""); } }

	public bool SetSprite(string name)
	{
		spriteName = name ?? "";
		Collection.Add(spriteName);
		return true;
	}

	public int GetSpriteIdByName(string name) { return Collection.GetSpriteIdByName(name); }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions = new Vector2(50, 50);
}
