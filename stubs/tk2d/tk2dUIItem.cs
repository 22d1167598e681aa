// Stand-in for the 2D Toolkit plug-in: the UI button. No pointer input reaches it; the host
// presses it with SimulateClick() (down, up, click, release) and SimulateHover(bool).
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
	public bool isHoverEnabled;

	public event Action OnDown, OnUp, OnClick, OnRelease, OnHoverOver, OnHoverOut;
	public event Action<tk2dUIItem> OnDownUIItem, OnUpUIItem, OnClickUIItem, OnReleaseUIItem, OnHoverOverUIItem, OnHoverOutUIItem;

	/// <summary>A full press: down, up, click, release, in that order.</summary>
	public void SimulateClick()
	{
		Raise(OnDown, OnDownUIItem);
		Raise(OnUp, OnUpUIItem);
		Raise(OnClick, OnClickUIItem);
		Raise(OnRelease, OnReleaseUIItem);
	}

	/// <summary>The pointer enters (true) or leaves (false); raised whatever isHoverEnabled says.</summary>
	public void SimulateHover(bool isOver)
	{
		if (isOver) Raise(OnHoverOver, OnHoverOverUIItem);
		else Raise(OnHoverOut, OnHoverOutUIItem);
	}

	void Raise(Action plain, Action<tk2dUIItem> withItem)
	{
		if (plain != null) plain();
		if (withItem != null) withItem(this);
	}
}
