/*
 * Shows or hides everything in one room: the enemies under its "enemies" child and the items under
 * its "items" child. Each call wakes or sleeps these objects, subscribes or unsubscribes their
 * events, and posts a show or hide icon notification for each active one. When the room is shown
 * with a living enemy, it lists the living enemies, posts "enemyInRoom" and stops before the
 * items, so item icons stay hidden. A death handler hides and then re-shows the room, so the items
 * appear once the last enemy dies.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Содержит массив объектов которые отображаются при входе в комнату
/// </summary>
public class AreaObjects : MonoBehaviour {
	
	/// <summary>
	/// Replaced by checkAllEnemies each time the room is shown with at least one living enemy.
	/// </summary>
	public ArrayList enemies;
	
	/// <summary>
	/// Отображает все элементы комнаты. параметр value отвечает за включение/выключение отображения
	/// </summary>
	public void setObjectsVisible(bool value) {
		// Only the center room changes the floor's electricity warning.
		checkElectricity(value);
		string notificationName = value ? "showIconForItem" : "hideIconForItem";
		bool thereIsAliveEnemyInRoom = false;
		
		Transform enemiesContainer = transform.FindChild("enemies");
		int totalEnemiesCount = enemiesContainer.childCount;
		if(totalEnemiesCount > 0) {
			for(int i = 0; i < totalEnemiesCount; i ++) {
				BaseEnemy currentEnemy = enemiesContainer.GetChild(i).GetComponent<BaseEnemy>();
				
				// Inactive enemies are skipped completely: they are not put to sleep and get no
				// icon.
				if(currentEnemy.isActive) {
					if(value){
						currentEnemy.nonActive_evnt += onObjectNoneActive;
						currentEnemy.isChecked = true;
					}else {
						currentEnemy.nonActive_evnt -= onObjectNoneActive;
						currentEnemy.isChecked = false;
					}
					
					// Showing the room wakes an enemy, and hiding it puts the enemy to sleep.
					currentEnemy.sleep(!value);
					
					NotificationCenter.getI.postNotification(notificationName, currentEnemy.gameObject);
					
					if(!currentEnemy.isDead) {
						thereIsAliveEnemyInRoom = true;
						// Held only while the room is shown, so repeated shows never stack it.
						currentEnemy.onDeath_evnt -= onEnemyDeath;
						if(value) {
							currentEnemy.onDeath_evnt += onEnemyDeath;
						}
					}
				}
			}
		}
		
		// Hiding always goes on to the items. Showing goes on only when no living enemy is
		// present.
		if(value) {
			if(thereIsAliveEnemyInRoom) {
				checkAllEnemies(enemiesContainer);
				NotificationCenter.getI.postNotification("enemyInRoom", this);
				return;
			}
			else {
				NotificationCenter.getI.postNotification("noEnemyInRoom", this);
			}
		}
		
		Transform objectsContainer = transform.FindChild("items");
		int totalItemCount = objectsContainer.childCount;
		for(int i = 0; i < totalItemCount; i ++) {
			BaseInteractiveComponent itemScriptBase = objectsContainer.GetChild(i).gameObject.GetComponent<BaseInteractiveComponent>();

			// Each item child needs a RoomObject component, and only an enabled one with an active
			// script gets an icon.
			if(objectsContainer.GetChild(i).gameObject.GetComponent<RoomObject>().enabled && itemScriptBase != null && itemScriptBase.isActive) {
				if(value){
					itemScriptBase.isChecked = true;
					itemScriptBase.nonActive_evnt += onObjectNoneActive;}
				else {
					itemScriptBase.isChecked = false;
					itemScriptBase.nonActive_evnt -= onObjectNoneActive;
				}
				NotificationCenter.getI.postNotification(notificationName, objectsContainer.GetChild(i).gameObject);
			}
			// Sleep is still applied to items that are inactive or whose RoomObject is disabled.
			if(itemScriptBase != null) {
				itemScriptBase.sleep(!value);
			}
		}
		
		if(name == "Home" && value) {
			NotificationCenter.getI.postNotification("refreshHome", this);
		}
	}
	
	private void checkAllEnemies(Transform enemiesContainer_in) {
		enemies = new ArrayList();
		for(int i = 0; i < enemiesContainer_in.childCount; i ++) {
			BaseEnemy currentEnemy = enemiesContainer_in.GetChild(i).gameObject.GetComponent<BaseEnemy>();
			
			if(!currentEnemy.isDead) {
				enemies.Add(currentEnemy);
			}
		}
	}
	
	/// <summary>
	/// Re-shows the room after a death. With two enemies, one death still posts "enemyInRoom".
	/// After the last death, "noEnemyInRoom" is posted and the item icons appear. The dead enemy is
	/// not resubscribed, because it is skipped as dead.
	/// </summary>
	private void onEnemyDeath(BaseEnemy enemy_in) {
		setObjectsVisible(false);
		enemy_in.onDeath_evnt -= onEnemyDeath;
		setObjectsVisible(true);
	}
	
	private void checkElectricity(bool value) {
		if(name == "room_center") {
			// The sibling "no_electricity" child exists only while Floor.checkElectrecity has
			// placed the overlay.
			Transform noElectricity_room = transform.parent.FindChild("no_electricity");
			if(noElectricity_room == null)
				return;
			
			noElectricity_room.FindChild("warning").GetComponent<SkeletonAnimation>().AnimationName = value ? "animation" : "no_animation";
		}
	}
	
	/// <summary>
	/// Hides the icon of any object that turns inactive while the room is shown.
	/// </summary>
	private void onObjectNoneActive(BaseInteractiveComponent interactiveObject_in) {
		NotificationCenter.getI.postNotification("hideIconForItem", interactiveObject_in.gameObject);
	}
}
