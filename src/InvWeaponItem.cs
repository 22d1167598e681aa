using UnityEngine;

/// <summary>
/// Weapons report that use() does nothing.
/// </summary>
public class InvWeaponItem : InvItem
{	
	/// <summary>
	/// Overrides InvItem.use(), so calls made through an InvItem reference return false too.
	/// </summary>
	public override bool use()
    {
		return false;
    }
}
