using UnityEngine;

/// <summary>
/// One ingredient slot of the craft panel ("ingredient_1".."ingredient_4"). Its child
/// "ingredient_icon" shows the ingredient placed in it, or, greyed, the ingredient a chosen recipe
/// misses (the slot is then unavailable and holds no identity).
/// </summary>
public class CraftSlot : MonoBehaviour
{
	public string selectedIdentity = string.Empty;
	public bool isUnavailable;

	private Color missingColor = new Color(90.0f / 255.0f, 90.0f / 255.0f, 90.0f / 255.0f);

	tk2dSprite icon
	{
		get { return transform.FindChild("ingredient_icon").GetComponent<tk2dSprite>(); }
	}

	public void clear()
	{
		selectedIdentity = string.Empty;
		isUnavailable = false;
		icon.gameObject.SetActive(false);
	}

	/// <summary>
	/// An empty identity empties the slot.
	/// </summary>
	public void setSelectedIdentity(string identity)
	{
		clear();
		if (identity == string.Empty)
			return;

		selectedIdentity = identity;
		showIcon(identity, Color.white);
	}

	public void setAsNotAvailableIdentity(string identity)
	{
		clear();
		isUnavailable = true;
		showIcon(identity, missingColor);
	}

	private void showIcon(string identity, Color color)
	{
		icon.gameObject.SetActive(true);
		icon.SetSprite(identity);
		icon.color = color;
	}
}
