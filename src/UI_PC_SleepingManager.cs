using UnityEngine;

/// <summary>
/// The sleep menu the bed opens ("uiShowSleepingManager"). The player picks how many hours to
/// sleep; every change posts "uiSleepingHoursChanged" with the food and health the hero would have
/// after them (numOfFood, numOfHealth, shown by the HUD). Each hour is one hunger step, as the
/// hero's own hunger takes it (its passive perks and poison included), and gives back
/// healthPerHour for every level of the home bed. Sleeping applies them to the hero and brings up
/// the sleep overlay, whose sleep screen shows the night's event. Closing posts
/// "uiHideSleepingManager" and "updateCharacterStats", so the HUD shows the hero's values again.
/// </summary>
public class UI_PC_SleepingManager : MonoBehaviour
{
	public float numOfFood;
	public float numOfHealth;

	public int hours;
	public int minHours = 1;
	public int maxHours = 12;
	public float healthPerHour = 5f;

	public tk2dTextMesh hoursText;
	public tk2dUIItem plusBtn;
	public tk2dUIItem minusBtn;
	public tk2dUIItem sleepBtn;
	public tk2dUIItem closeBtn;

	void Awake()
	{
		plusBtn.OnClick += plus;
		minusBtn.OnClick += minus;
		sleepBtn.OnClick += sleep;
		closeBtn.OnClick += close;
	}

	void OnEnable()
	{
		hours = minHours;
		refresh();
	}

	void plus()
	{
		hours = System.Math.Min(hours + 1, maxHours);
		refresh();
	}

	void minus()
	{
		hours = System.Math.Max(hours - 1, minHours);
		refresh();
	}

	private void refresh()
	{
		CharacterData model = Character.getInstance().model;
		float food = model.food;
		float health = model.health;
		float restore = healthPerHour * VipUpgradesManager.getI.getNextLevelByUpgradeName("bed");
		string perk = SettingsManager.getI.passivePerk;
		float factor = perk == "PASSIVE_PERK_2" ? 0.5f : 1f;
		for (int i = 0; i < hours; i++)
		{
			if (food == 0)
				health -= model.hungeFactor * model.hungeToHealthFactor * (perk == "PASSIVE_PERK_5" ? 5f : factor);
			else
				food = System.Math.Max(food - model.hungeFactor * factor, 0);
			if (model.isPoison)
				health--;
			health = Mathf.Clamp(health + restore, 0, model.maxHealth);
		}
		numOfFood = food;
		numOfHealth = health;

		hoursText.text = hours.ToString();
		hoursText.Commit();
		NotificationCenter.getI.postNotification("uiSleepingHoursChanged", this);
	}

	void sleep()
	{
		Character.getInstance().model.food = numOfFood;
		Character.getInstance().model.health = numOfHealth;
		close();
		UI_PreloadOverlay.add(UI_PreloadOverlayTypes.SLEEP);
	}

	void close()
	{
		NotificationCenter.getI.postNotification("uiHideSleepingManager", this);
		NotificationCenter.getI.postNotification("updateCharacterStats", this);
	}
}
