/*
 * Drives the heads-up panel for the hero's health and food: two bars with "value / max" text, a
 * floating "+n"/"-n" label when either value moves, a pulse on each icon, a level-up icon, a
 * poison icon and an avatar sprite picked from how low health and food are. Awake finds the child
 * widgets by name and subscribes to notifications. Each "updateCharacterStats" then runs
 * updateStats, which compares the new values with the ones it saw last time. While the sleeping
 * menu is changing hours, the bars show the sleep preview values instead of the model.
 */
using System;
using System.Collections;
using UnityEngine;

public class UI_PC_CharacterInfo:MonoBehaviour{
	/// <summary>
	/// Filled in Awake from the child objects "health_info", "energy_info" and "avatar", each of
	/// which must exist with the children named there.
	/// </summary>
	tk2dUIProgressBar healthBar;
	tk2dTextMesh healthText;
	tk2dUIProgressBar foodBar;
	tk2dTextMesh foodText;
	tk2dTextMesh foodActionText;
	tk2dTextMesh healthActionText;
	tk2dSprite avatar;
	/// <summary>
	/// -1 marks "nothing seen yet", so the first updateStats only records the values and shows no
	/// floating text and no icon pulse.
	/// </summary>
	float lastHealth=-1;
	float lastFood=-1;
	public GameObject iconFood;
	public GameObject iconHealth;
	public GameObject levelUpIcon;
	public GameObject poisonIcon;
	/// <summary>
	/// Keep the icon pulse from restarting more than once per 0.5 s; the Invoke in updateStats
	/// clears them.
	/// </summary>
	bool isFoodAnimationNow;
	bool isHealthAnimationNow;
	/// <summary>
	/// Set by sleepingHoursChanged; cleared by sleepingMenuClosed and by a level-up click. While it
	/// is set, updateStats shows sleepFood/sleepHealth and leaves lastHealth/lastFood untouched.
	/// </summary>
	bool isSleepingMenuMod;
	float sleepFood;
	float sleepHealth;
	/// <summary>
	/// levelUpIcon and poisonIcon must be assigned in the inspector; both start hidden until
	/// updateStats decides.
	/// </summary>
	void Awake(){
		Transform hp=transform.FindChild("health_info");
		healthBar=hp.FindChild("bar").GetComponent<tk2dUIProgressBar>();
		healthText=hp.FindChild("text_info").GetComponent<tk2dTextMesh>();
		healthActionText=hp.FindChild("action_info").GetComponent<tk2dTextMesh>();
		
		Transform food=transform.FindChild("energy_info");
		foodBar=food.FindChild("bar").GetComponent<tk2dUIProgressBar>();
		foodText=food.FindChild("text_info").GetComponent<tk2dTextMesh>();
		foodActionText=food.FindChild("action_info").GetComponent<tk2dTextMesh>();

		avatar=transform.FindChild("avatar").FindChild("img").GetComponent<tk2dSprite>();
		levelUpIcon.GetComponent<tk2dUIItem>().OnHoverOver+=onIconLevelOver;
		levelUpIcon.GetComponent<tk2dUIItem>().OnHoverOut+=onIconLevelOut;
		levelUpIcon.GetComponent<tk2dUIItem>().OnUp+=onIconLevelClicked;
		levelUpIcon.SetActive(false);
		poisonIcon.GetComponent<tk2dUIItem>().OnHoverOver+=onIconPoisonOver;
		poisonIcon.GetComponent<tk2dUIItem>().OnHoverOut+=onIconPoisonOut;
		this.poisonIcon.SetActive(false);
		NotificationCenter.getI.addCallback("updateCharacterStats",updateStats);
		NotificationCenter.getI.addCallback("uiSleepingHoursChanged",sleepingHoursChanged);
		NotificationCenter.getI.addCallback("uiHideSleepingManager",sleepingMenuClosed);
		
		NotificationCenter.getI.addCallback("EnemyAttackMoment",attacked);
		NotificationCenter.getI.addCallback("poisonIteration",this.poisonIteration);
		// The system menu and the zone-attack UI hide this whole panel; while it is inactive the
		// float-text coroutines are not started, and the food text is hidden by an Invoke instead.
		NotificationCenter.getI.addCallback("showSystemMenu",onAnyModalMenuOpened);
		NotificationCenter.getI.addCallback("hideSystemMenu",onAnyModalMenuClosed);		
		NotificationCenter.getI.addCallback("showZonesAttackUI",onAnyModalMenuOpened);
		NotificationCenter.getI.addCallback("hideZonesAttackUI",onAnyModalMenuClosed);
	}
	void updateStats(object sender_in){
		if(isSleepingMenuMod){
			updateStatsInSleepingMode();
			return;
		}
		// A Character sender is used directly; any other sender, including this panel itself,
		// falls back to the singleton.
		Character ch=sender_in is Character?(Character)sender_in:Character.getInstance();
		healthText.text=ch.model.health.ToString()+" / "+ch.model.maxHealth.ToString();
		healthText.Commit();
		// The bar takes a 0..1 fraction, e.g. health 45 of 100 gives 0.45.
		healthBar.Value=ch.model.health/ch.model.maxHealth;
		// Example: lastHealth 50 and health now 42 call healthChanged("-", 8); an equal value
		// shows no text.
		if(lastHealth!=-1){
			if(lastHealth>ch.model.health)
				healthChanged("-",lastHealth-ch.model.health);
			else if(lastHealth<ch.model.health)
				healthChanged("+",ch.model.health-lastHealth);
			// A change inside the 0.5 s window still shows the floating text but does not replay
			// the "changed" animation.
			if(lastHealth!=ch.model.health&&!isHealthAnimationNow){
				isHealthAnimationNow=true;
				base.Invoke("healthAnimEnded",0.5f);
				iconHealth.GetComponent<Animator>().Play("changed");
			}
		}
		lastHealth=ch.model.health;
		foodText.text=ch.model.food.ToString()+" / "+ch.model.maxFood.ToString();
		foodText.Commit();
		foodBar.Value=ch.model.food/ch.model.maxFood;
		if(lastFood!=-1){
			if(lastFood>ch.model.food)
				foodChanged("-",lastFood-ch.model.food);
			else if(lastFood<ch.model.food)
				foodChanged("+",ch.model.food-lastFood);
			if(lastFood!=ch.model.food&&!isFoodAnimationNow){
				isFoodAnimationNow=true;
				base.Invoke("foodAnimEnded",0.5f);			
				iconFood.GetComponent<Animator>().Play("changed");
			}
		}
		lastFood=ch.model.food;
		// The level-up icon shows only while the stored free_skill_points, read as an integer, is
		// above zero.
		levelUpIcon.SetActive(Convert.ToInt32(ch.model.getSpecs().getDataValue("free_skill_points"))>0);	
		this.poisonIcon.SetActive(ch.model.isPoison);
		// Passing the character makes checkAvatar keep a hurt sprite that attacked has set.
		checkAvatar(ch);
	}
	void foodAnimEnded(){
		isFoodAnimationNow=false;
	}
	void healthAnimEnded(){
		isHealthAnimationNow=false;
	}
	/// <summary>
	/// Text here has no spaces around "/", unlike updateStats. Since lastHealth/lastFood are not
	/// updated, the first normal update after sleeping compares against the values from before the
	/// preview.
	/// </summary>
	void updateStatsInSleepingMode(){
		Character ch=Character.getInstance();
		healthText.text=sleepHealth.ToString()+"/"+ch.model.maxHealth.ToString();
		healthText.Commit();
		healthBar.Value=sleepHealth/ch.model.maxHealth;

		foodText.text=sleepFood.ToString()+"/"+ch.model.maxFood.ToString();
		foodText.Commit();
		foodBar.Value=sleepFood/ch.model.maxFood;
	}
	/// <summary>
	/// Stopping the running drift and the pending hide lets a quick second change restart from the
	/// text's position. The coroutine cannot run while the panel is inactive, so the label is then
	/// hidden after 1 s instead.
	/// </summary>
	void foodChanged(string changePath_in,float changeFactor_in){
		StopCoroutine("moveFoodActionText");
        CancelInvoke("removeFoodActionText");
		foodActionText.text=changePath_in+changeFactor_in.ToString();
		foodActionText.Commit();
		foodActionText.transform.position=foodText.transform.position;
		foodActionText.gameObject.SetActive(true);
		if(gameObject.activeInHierarchy)StartCoroutine("moveFoodActionText");
		else Invoke("removeFoodActionText",1);
	}
	/// <summary>
	/// Moves the label 15 units down at 20 units per second, about 0.75 s, then hides it one second
	/// later.
	/// </summary>
	IEnumerator moveFoodActionText(){
		Vector3 targetPos=foodText.transform.position+new Vector3(0,-15,0);
		while((foodText.transform.position-foodActionText.transform.position).y<15){
			foodActionText.transform.position=Vector3.MoveTowards(foodActionText.transform.position,targetPos,Time.deltaTime*20);
			yield return Time.deltaTime;
		}
		Invoke("removeFoodActionText",1);
	}
	void removeFoodActionText(){
		foodActionText.gameObject.SetActive(false);
	}
	void healthChanged(string changePath_in,float changeFactor_in){
		// Rounds to one decimal, e.g. 3.456 becomes Convert.ToInt32(34.56) = 35, then 3.5.
		changeFactor_in=Convert.ToInt32(changeFactor_in*10)/10f;
		StopCoroutine("moveHealthActionText");
        CancelInvoke("removeHealthActionText");
		// The 2 s hide is scheduled before the drift starts, so the label disappears whether or
		// not the coroutine can run.
		Invoke("removeHealthActionText",2);
		healthActionText.text=changePath_in+changeFactor_in.ToString();
		healthActionText.Commit();
		healthActionText.transform.position=healthText.transform.position;
		healthActionText.gameObject.SetActive(true);
		if(gameObject.activeInHierarchy)StartCoroutine("moveHealthActionText");
	}
	/// <summary>
	/// Mirrors the food drift but upward; hiding is left to the Invoke in healthChanged.
	/// </summary>
	IEnumerator moveHealthActionText(){
		Vector3 targetPos=healthText.transform.position+new Vector3(0,15,0);
		while((healthActionText.transform.position-healthText.transform.position).y<15){
			healthActionText.transform.position=Vector3.MoveTowards(healthActionText.transform.position,targetPos,Time.deltaTime*20);
			yield return Time.deltaTime;
		}
	}
	void removeHealthActionText(){
		healthActionText.gameObject.SetActive(false);
	}
	/// <summary>
	/// The sender must be a UI_PC_SleepingManager; its food and health previews are truncated to
	/// whole numbers before display.
	/// </summary>
	void sleepingHoursChanged(object sender_in){
		isSleepingMenuMod=true;
		sleepFood=(int)((UI_PC_SleepingManager)sender_in).numOfFood;
		sleepHealth=(int)((UI_PC_SleepingManager)sender_in).numOfHealth;
		updateStats(this);
	}
	void sleepingMenuClosed(object sender_in){
		isSleepingMenuMod=false;
	}
	/// <summary>
	/// With a character given and the hurt sprite showing, it returns at once. afterAttack calls
	/// with no argument, so it recomputes. Each stat adds 1 below 30 and another below 10, e.g.
	/// food 25 and health 5 give "avatar_hero_1_1_2".
	/// </summary>
	void checkAvatar(Character character=null){
		if(avatar.CurrentSprite.name=="avatar_hero_1_hurt"&&character!=null)return;
		if(character==null)character=Character.getInstance();
		int foodInd=0,healthInd=0;
		if(character.model.food<30)foodInd++;
		if(character.model.food<10)foodInd++;
		if(character.model.health<30)healthInd++;
		if(character.model.health<10)healthInd++;
		if(healthInd==0&&foodInd==0)
			avatar.SetSprite("avatar_hero_1");
		else
			avatar.SetSprite("avatar_hero_1_"+foodInd+"_"+healthInd);
	}
	/// <summary>
	/// Cancelling first means repeated hits keep the hurt face until 0.5 s after the last one.
	/// </summary>
	void attacked(object sender_in){
		CancelInvoke("afterAttack");
		avatar.SetSprite("avatar_hero_1_hurt");
		Invoke("afterAttack",0.5f);
	}
	void afterAttack(){
		checkAvatar();
	}
	/// <summary>
	/// Replays the "poison_get" animation on the poison icon's "icon" child on each poison tick.
	/// </summary>
	void poisonIteration(object sender_in){
		poisonIcon.transform.FindChild("icon").GetComponent<Animator>().Play("poison_get");
	}
	/// <summary>
	/// The hint text is the icon's "txt" child, shown only while hovered.
	/// </summary>
	void onIconPoisonOver(){
		poisonIcon.transform.FindChild("txt").gameObject.SetActive(true);
	}
	void onIconPoisonOut(){
		poisonIcon.transform.FindChild("txt").gameObject.SetActive(false);
	}
		
	void onIconLevelOver(){
		levelUpIcon.transform.FindChild("txt").gameObject.SetActive(true);
	}
	void onIconLevelOut(){
		levelUpIcon.transform.FindChild("txt").gameObject.SetActive(false);
	}
	/// <summary>
	/// Ignored during a fight or while the game UI is modal. Otherwise it leaves sleeping mode and
	/// posts "hideInventory" followed by "showInventory".
	/// </summary>
	void onIconLevelClicked(){
		if(Character.getInstance().fightingManager.fightingIsBegin)return;
		if(GameObject.Find("UI").GetComponent<GameUI_PC>()._isModal)return;
		sleepingMenuClosed(this);
		NotificationCenter.getI.postNotification("hideInventory",this);
		NotificationCenter.getI.postNotification("showInventory",this);
	}
	void onAnyModalMenuOpened(object sender_in){
		// Hiding stops the drift coroutine, which would have hidden the food text at its end.
		removeFoodActionText();
		gameObject.SetActive(false);
	}
	/// <summary>
	/// Reactivation does not refresh by itself; the bars update on the next "updateCharacterStats".
	/// </summary>
	void onAnyModalMenuClosed(object sender_in){
		gameObject.SetActive(true);
	}
}
