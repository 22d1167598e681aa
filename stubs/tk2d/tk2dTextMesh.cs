// Stand-in for the 2D Toolkit plug-in: text meshes and fonts. The text, colour, font and the
// number of characters shown are kept so a test reads what the player would see.
using UnityEngine;

public class tk2dFontData : MonoBehaviour
{
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public tk2dFontData font;
	/// <summary>Characters drawn at most (the rest of <see cref="text"/> is cut off).</summary>
	public int maxChars = 1000;

	/// <summary>The text as drawn: <see cref="text"/> cut to <see cref="maxChars"/>.</summary>
	public string shownText { get { string t = text ?? ""; return t.Length > maxChars ? t.Substring(0, System.Math.Max(0, maxChars)) : t; } }

	/// <summary>Applies the changes to the mesh; the state above is already what is shown.</summary>
	public void Commit() { }
}
