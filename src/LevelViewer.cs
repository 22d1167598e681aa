/*
 * Scrolls the level vertically to follow the character and lets the mouse wheel shift the view for
 * a while. Start registers viewerStart for gameDataReady and reads whether the end_3 cutscene is
 * unlocked. viewerStart caches the Level transform and up to 99 floor children and sets the screen
 * scale factor. Update turns wheel input into scrollingCounter and starts its decay after 4
 * seconds without scrolling, or at once while the character moves. LateUpdate places the level
 * from the character's height plus that counter, clamps it, and keeps active only the floors near
 * the character.
 */
using UnityEngine;

public class LevelViewer : MonoBehaviour {
	public NavigationManager navigationManager;
	private Transform level;
	private Transform[] floors;
	private bool isStarted = false;
	private Character pers;
	private float screenScaleFactor;
	private float scrollingCounter = 0;
	private bool toRemoveScrolling = false;
	private bool isSuperSecretUnlocked;
	public float levelX;
	
	void Start(){
		NotificationCenter.getI.addCallback("gameDataReady", viewerStart);
		DbObject cutscenesData = DbManager.instance.getDataFromTable("cutscenes", "name", "end_3");
        isSuperSecretUnlocked = cutscenesData.getDataValue("is_unlocked").Contains("True");
	}
	private void viewerStart(UnityEngine.Object arg){
		pers = Character.getInstance();
		// screenScaleFactor is the screen's height-to-width ratio divided by this reference ratio,
		// so it is 1 at exactly that ratio and larger on relatively taller screens.
		float standardRatio = 0.5633803f;
        float targetRaito = ((float)Screen.height) / ((float)Screen.width);
        screenScaleFactor = targetRaito / standardRatio;
        level = GameObject.Find("Level").transform;
        isStarted = true;
        floors = new Transform[99];

		for (int i = 0; i < 99; i++) {
			// Floors are looked up as floor_1 to floor_99 using index + 1; missing ones stay null
			// and are skipped in LateUpdate.
			floors[i] = level.FindChild("floor_"+(i+1));
		}
	}
	void LateUpdate () {
		if(pers){
			// The level follows the character only while the character's local y is below 250;
			// above that, the level keeps its last position apart from the clamps.
			if (pers.transform.localPosition.y < 250) {

				level.position = new Vector3 (levelX, 218 * screenScaleFactor - pers.transform.localPosition.y + scrollingCounter, 0);
			}
			// Lower bound of 218 * screenScaleFactor - 236. scrollingCounter is reset to the
			// character's y minus 236, which is exactly the offset that makes the next follow
			// computation land on the same bound.
			if (level.position.y <  218 * screenScaleFactor - 236) {
				scrollingCounter = (218 * screenScaleFactor - 236) - ( 218 * screenScaleFactor - pers.transform.localPosition.y);
				level.position = new Vector3 (levelX, 218 * screenScaleFactor - 236, 0);
			}
			Vector3 levelPosition = level.position;

			// Upper bounds: 21246 applies only while end_3 is not unlocked, and 21682 applies
			// always.
			if (levelPosition.y > 21246 && !isSuperSecretUnlocked && levelPosition.y != 21246) {
				
				level.position = new Vector3 (levelX, 21246, 0);
			}
			if (levelPosition.y > 21682 && levelPosition.y != 21682) {
				
				level.position = new Vector3 (levelX, 21682, 0);
			}
			for (int i = 98; i > -1; i--) {
                if (floors[i] == null) { continue; }
				// A floor is hidden when its absolute y exceeds the character's absolute y by more
				// than 900, and shown again otherwise. SetActive is only called when the state
				// actually changes.
				if (Mathf.Abs(floors[i].position.y) - Mathf.Abs(pers.transform.position.y) > 900) {
					if (floors[i].gameObject.activeInHierarchy) {
						floors[i].gameObject.SetActive(false);
					}
				} else {
					if (!floors[i].gameObject.activeInHierarchy) {
						floors[i].gameObject.SetActive(true);
					}
				}
			}
		}
	}
	void Update(){
        // Wheel input is ignored while the UI reports a modal state. Each wheel step moves the
        // offset by 20 units, clamped to -900 to 900, and restarts the 4-second wait before decay
        // begins.
        if (!GameObject.Find("UI").GetComponent<GameUI_PC>()._isModal) {
            if (Input.mouseScrollDelta.y != 0) {
                scrollingCounter += -Input.mouseScrollDelta.y * 20f;
                if (scrollingCounter < -900) {
                    scrollingCounter = -900;
                }
                if (scrollingCounter > 900) {
                    scrollingCounter = 900;
                }
                CancelInvoke("beginToRemoveScrolling");
                Invoke("beginToRemoveScrolling", 4f);
                toRemoveScrolling = false;
            }
            if (toRemoveScrolling) {
                removeScrolling();
            }
        }
		// Movement cancels that wait and starts the decay at once, even while a modal is open.
		if(Character.getInstance().pathfinder.isMoving){
			CancelInvoke ("beginToRemoveScrolling");
			beginToRemoveScrolling();
		}
	}
	void beginToRemoveScrolling(){
		toRemoveScrolling = true;
	}
	/// <summary>
	/// Shrinks the offset by 5% per frame and snaps it to 0 once it is under 1 unit; for example,
	/// 900 becomes 855 and then 812.25.
	/// </summary>
	void removeScrolling(){
		scrollingCounter = scrollingCounter * 0.95f;
		if(Mathf.Abs(scrollingCounter) < 1){
			scrollingCounter = 0;
		}
	}
}
