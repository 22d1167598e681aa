/*
 * Confirmation menu for an electricity shield. On enable it shows the shield's needed item; yes
 * passes that item to the shield's repair and closes, and no just closes. The setup, refresh,
 * item, action and close steps are virtual, so a subclass can replace any of them. Closing posts
 * uiHideElevatorSureMenu instead of disabling the object itself.
 */
using UnityEngine;

public class UI_PC_ElevatorSureMenu : MonoBehaviour 
{
	public string needItem;
	public InteractiveElectricityShield shield;
	public tk2dSprite itemImage;
	public tk2dTextMesh itemName;
	
	public tk2dUIItem yesBtn;
	public tk2dUIItem noBtn;

	//------------------------------------------------------------------------------------------------------------------------------------------

	private void Start()
	{
		Initialize();
	}


	//------------------------------------------------------------------------------------------------------------------------------------------

	protected virtual void Initialize () 
	{
		noBtn.OnUp += Close;
		yesBtn.OnUp += SureAction;
	}

	//------------------------------------------------------------------------------------------------------------------------------------------	
	private void OnEnable()
	{
		Refresh();
	}
	//------------------------------------------------------------------------------------------------------------------------------------------

	protected virtual void Refresh()
	{
		SetItemID ();
		itemImage.SetSprite(needItem);
		itemName.text = "- " + LanguageManager.Instance.GetTextValue("InventoryItemName: "+needItem);
		itemName.Commit();

			
	}
	//------------------------------------------------------------------------------------------------------------------------------------------
	protected virtual void SetItemID()
	{
		
		// This is read on every enable, so a changed requirement on the shield shows the next time
		// the menu opens.
		needItem = shield.needItemName;
		
	}
	//------------------------------------------------------------------------------------------------------------------------------------------

	protected virtual void SureAction()
	{
		// No cost or chance applies here: the needed item goes straight to repair.
		shield.repair(needItem);
		Close();
	}

	protected virtual void Close()
	{
		NotificationCenter.getI.postNotification("uiHideElevatorSureMenu",this);
	}
}
