/*
 * Portrait and health panel for one enemy. Awake finds the child widgets and subscribes to
 * removeEnemyUI. configurate binds an enemy and sets its avatar, and Update redraws the health
 * text and bar every frame while an enemy is bound. Clicking the avatar calls the enemy's action.
 * Any removeEnemyUI post destroys every panel still subscribed, and OnDestroy removes the callback
 * again.
 */
using UnityEngine;

public class UI_PC_EnemyStats : MonoBehaviour 
{

	private tk2dUIProgressBar healthBar;
	private tk2dTextMesh healthText;
	private tk2dTextMesh healthActionText;
	private tk2dSprite avatar;
	private tk2dUIItem clickZone;

	private BaseEnemy targetEnemy;

	private float lastHealth= -1;

	//------------------------------------------------------------------------------------------------------------------------------------------
	
	private void Awake()
	{
		NotificationCenter.getI.addCallback("removeEnemyUI",removeByEvent);

		// Child names must match the hierarchy exactly: FindChild returns null for a missing
		// child, and the GetComponent call on it then throws.
		Transform descriptionContainer = transform.FindChild("health_info");
		healthBar = descriptionContainer.FindChild("bar").GetComponent<tk2dUIProgressBar>();
		healthText = descriptionContainer.FindChild("text_info").GetComponent<tk2dTextMesh>();
		healthActionText = descriptionContainer.FindChild("action_info").GetComponent<tk2dTextMesh>();

		avatar = transform.FindChild("avatar").GetComponent<tk2dSprite>();
		clickZone = avatar.GetComponent<tk2dUIItem>();
		clickZone.OnUp += onMouseClick;
	}

	//------------------------------------------------------------------------------------------------------------------------------------------

	public void configurate(BaseEnemy targetEnemy_in)
	{
		targetEnemy = targetEnemy_in;

		// The sprite name is avatar_ followed by the enemy type, so each type needs a matching
		// sprite.
		avatar.SetSprite("avatar_" + targetEnemy.enemyType);
	}
	//------------------------------------------------------------------------------------------------------------------------------------------
	
	private void Update()
	{
		if(targetEnemy != null)
		   updateStats();
	}

	//------------------------------------------------------------------------------------------------------------------------------------------

	private void updateStats()
	{
		healthBar.Value = targetEnemy.health / targetEnemy.baseHealth;

		// Long values are cut to their first four characters, so 12.3456 shows as 12.3. This
		// branch has no spaces around the slash, unlike the short form.
		if(targetEnemy.health.ToString().Length>4)
		{
			healthText.text = targetEnemy.health.ToString().Substring(0,4) + "/" + targetEnemy.baseHealth;
		}
		else
		{
			healthText.text = targetEnemy.health + " / " + targetEnemy.baseHealth;
		}
		
		healthText.Commit();

	}



	//------------------------------------------------------------------------------------------------------------------------------------------

	private void onMouseClick()
	{
		targetEnemy.action ();
	}



	//------------------------------------------------------------------------------------------------------------------------------------------
	private void removeByEvent(System.Object sender_in)
	{
		// Removing the callback before Destroy stops later posts from reaching this panel.
		// OnDestroy repeats the removal for panels destroyed by other means.
		NotificationCenter.getI.removeCallback("removeEnemyUI",removeByEvent);
		GameObject.Destroy(this.gameObject);
	}
	//------------------------------------------------------------------------------------------------------------------------------------------

	private void OnDestroy()
	{
		NotificationCenter.getI.removeCallback("removeEnemyUI",removeByEvent);
	}


}
