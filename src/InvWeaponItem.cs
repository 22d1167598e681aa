using UnityEngine;

/// <summary>
/// Weapons report that use() does nothing.
/// </summary>
public class InvWeaponItem : InvItem
{	
	/// <summary>
	/// This hides InvItem.use() rather than overriding it, so calls made through an InvItem
	/// reference return true.
	/// </summary>
	public virtual bool use()
    {
		return false;
    }
}
