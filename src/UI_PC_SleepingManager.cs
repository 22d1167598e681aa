using UnityEngine;

/// <summary>
/// The sleep menu's projection of the hero after the chosen sleeping hours, read by the HUD when
/// "uiSleepingHoursChanged" is posted. (Only what the HUD reads; the menu itself is the sleep
/// issue's.)
/// </summary>
public class UI_PC_SleepingManager : MonoBehaviour
{
	public float numOfFood;
	public float numOfHealth;
}
