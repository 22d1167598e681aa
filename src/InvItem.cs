/*
 * Inventory slot that holds its item record, reports clicks by posting inventoryItemSelected with
 * its own GameObject, and shows a selection highlight through its SelectedBack child on request.
 * use returns true unless a subclass overrides it.
 */
using UnityEngine;

public class InvItem : MonoBehaviour
{	
	private DbObject _model;
	
	public DbObject model {
		get {
			return _model;
		}
	}
	
	// Use this for initialization
	void Start () {
		gameObject.GetComponent<tk2dUIItem>().OnClick += this.pressHandler;
	}
	
	public void setModel(DbObject inObj)
	{
		_model=inObj;
	}
	
	public void setSelected(bool value)
	{
		transform.FindChild("SelectedBack").gameObject.SetActive(value);
	}
	
	private void pressHandler()
	{
		NotificationCenter.getI.postNotification("inventoryItemSelected", gameObject);
	}
	
	public virtual bool use()
	{
		return true;
	}
}
