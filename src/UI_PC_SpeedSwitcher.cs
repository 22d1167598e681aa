using UnityEngine;

/// <summary>
/// The gameplay speed control of the PC UI: each click on it steps to the next scale and tells
/// "gameplaySpeedChanged" (the hero walks at twice the scale, animations follow the gameplay speed
/// it sets).
/// </summary>
public class UI_PC_SpeedSwitcher : MonoBehaviour
{
	public float[] scales = { 1f, 1.5f, 2f };
	public float currentGameplaySpeedScale = 1f;
	public tk2dUIItem switchButton;
	public tk2dTextMesh scaleText;

	void Start()
	{
		if (switchButton != null)
			switchButton.OnClick += switchSpeed;
	}

	public void switchSpeed()
	{
		int index = System.Array.IndexOf(scales, currentGameplaySpeedScale);
		setScale(scales[(index + 1) % scales.Length]);
	}

	public void setScale(float scale)
	{
		currentGameplaySpeedScale = scale;
		EnemiesManager.getI.currentGameplaySpeed = scale;
		if (scaleText != null)
		{
			scaleText.text = "x" + scale;
			scaleText.Commit();
		}
		NotificationCenter.getI.postNotification("gameplaySpeedChanged", this);
	}
}
