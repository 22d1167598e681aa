// Stand-in for the 2D Toolkit plug-in: progress bars, toggles, text inputs and scroll areas. Each
// holds its value and raises its event when the value is set to something new.
using System;
using UnityEngine;

public class tk2dUIProgressBar : MonoBehaviour
{
	float value;

	public event Action OnProgressComplete;

	/// <summary>Fill from 0 to 1 (clamped); reaching 1 raises OnProgressComplete.</summary>
	public float Value
	{
		get { return value; }
		set
		{
			float v = Mathf.Clamp01(value);
			bool completes = v >= 1 && this.value < 1;
			this.value = v;
			if (completes && OnProgressComplete != null) OnProgressComplete();
		}
	}
}

/// <summary>A toggle; a click on the tk2dUIItem of its object (or <see cref="uiItem"/>) flips it.</summary>
public class tk2dUIToggleButton : MonoBehaviour
{
	public tk2dUIItem uiItem;
	bool isOn;

	public event Action<tk2dUIToggleButton> OnToggle;

	public bool IsOn
	{
		get { return isOn; }
		set
		{
			if (isOn == value) return;
			isOn = value;
			if (OnToggle != null) OnToggle(this);
		}
	}

	void OnEnable()
	{
		if (uiItem == null) uiItem = GetComponent<tk2dUIItem>();
		if (uiItem != null) uiItem.OnClick += Flip;
	}

	void OnDisable()
	{
		if (uiItem != null) uiItem.OnClick -= Flip;
	}

	void Flip() { IsOn = !IsOn; }
}

public class tk2dUIToggleControl : tk2dUIToggleButton
{
}

public class tk2dUITextInput : MonoBehaviour
{
	string text = "";

	public event Action<tk2dUITextInput> OnTextChange;

	public string Text
	{
		get { return text; }
		set
		{
			value = value ?? "";
			if (text == value) return;
			text = value;
			if (OnTextChange != null) OnTextChange(this);
		}
	}
}

public class tk2dUIScrollableArea : MonoBehaviour
{
	float contentLength, value;

	public event Action<tk2dUIScrollableArea> OnScroll;

	public float ContentLength
	{
		get { return contentLength; }
		set { contentLength = value; }
	}

	/// <summary>Scroll position from 0 (top) to 1 (bottom); a change raises OnScroll.</summary>
	public float Value
	{
		get { return value; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == this.value) return;
			this.value = v;
			if (OnScroll != null) OnScroll(this);
		}
	}
}
