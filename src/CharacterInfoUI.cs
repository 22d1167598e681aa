/*
 * Keeps the health and food readouts, each a number plus a progress bar, in step with the hero.
 * Awake caches the bar and text under the "health_info" and "energy_info" children and subscribes
 * updateStats to the "updateCharacterStats" notification. After that, every post of that
 * notification refreshes both readouts.
 */
using UnityEngine;

public class CharacterInfoUI : MonoBehaviour
{
	tk2dUIProgressBar healthBar;
	tk2dTextMesh healthText;
	
	tk2dUIProgressBar foodBar;
	tk2dTextMesh foodText;
	void Awake ()
	{
		Transform healthInfoTransform = transform.FindChild("health_info");
		healthBar = healthInfoTransform.FindChild("bar").GetComponent<tk2dUIProgressBar>();
		healthText = healthInfoTransform.FindChild("text_info").GetComponent<tk2dTextMesh>();
		
		Transform foodInfoTransform = transform.FindChild("energy_info");
		foodBar = foodInfoTransform.FindChild("bar").GetComponent<tk2dUIProgressBar>();
		foodText = foodInfoTransform.FindChild("text_info").GetComponent<tk2dTextMesh>();
		
		NotificationCenter.getI.addCallback("updateCharacterStats", updateStats);
	}
	
	
	
	void updateStats (Object sender_in)
	{
		// A Character passed as the sender is used directly; any other sender, including null,
		// falls back to the Character singleton.
		Character char_model = sender_in is Character ? (sender_in as Character) : Character.getInstance();
		
		healthText.text = char_model.model.health.ToString();
		healthText.Commit();
		// The bar fill is the current value divided by its maximum.
		healthBar.Value = char_model.model.health/char_model.model.maxHealth;
		
		foodText.text = char_model.model.food.ToString();
		foodText.Commit();
		foodBar.Value = char_model.model.food/char_model.model.maxFood;
	}
	
	void addHeroVoice ()
	{
		
	}
}
