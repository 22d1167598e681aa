using UnityEngine;

/// <summary>
/// The vending machine's confirmation ("uiShowTradingMachineSureMenu", the machine handed in): it
/// shows the coin a purchase takes; yes pays the machine and closes, no closes with the coin kept.
/// </summary>
public class UI_PC_TradingMachineSureMenu : UI_PC_ElevatorSureMenu
{
	public TradingMachine tradingMachine;

	protected override void SetItemID()
	{
		needItem = tradingMachine.needItemName;
	}

	protected override void SureAction()
	{
		tradingMachine.Pay();
		Close();
	}

	protected override void Close()
	{
		NotificationCenter.getI.postNotification("uiHideTradingMachineSureMenu", this);
	}
}
