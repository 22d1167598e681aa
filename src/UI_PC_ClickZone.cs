/*
 * Shows a floating action marker over this clickable zone each frame. The marker appears when
 * ShowActionIcon is set, the cursor state is not "arrow", the zone is active and unlocked, and
 * either Space or the right mouse button is held or the "markers" setting is on. The marker is
 * loaded from Resources the first time it is needed, parented to the zone and then reused. Its
 * sprite is picked from specialActionState, then from the "attack" cursor state, and otherwise is
 * the eye.
 */
using UnityEngine;

public class UI_PC_ClickZone:MonoBehaviour{
	public bool isActive;
    public bool toShowActionIcon;
	public bool ShowActionIcon{get{return this.toShowActionIcon;}set{this.toShowActionIcon=value;}}
	public string cursorState="hand";
	public string specialActionState=string.Empty;
	public bool isLocked;
	/// <summary>
	/// Created lazily in refresh and only deactivated afterwards, never destroyed here.
	/// </summary>
	GameObject icon;
    bool showAlways;
    BoxCollider box;
	void Awake(){
		box=GetComponent<BoxCollider>();
        // Starts from the saved setting; later changes arrive through "uiShowMarkersChanged".
        this.showAlways=SettingsManager.getI.markers;
        NotificationCenter.getI.addCallback("uiShowMarkersChanged",onShowAlwaysChanged);
	}
	void Update(){
		refresh();
	}
	void refresh(){
        bool alt=Input.GetKey(KeyCode.Space) || Input.GetMouseButton(1);
        if (ShowActionIcon && this.cursorState != "arrow"&&isActive&&!isLocked&&(alt||this.showAlways))
		{
			
			if(icon==null){
				Object o=Resources.Load("UI/pc/action_icon");
				icon=(GameObject)GameObject.Instantiate(o);		
				icon.transform.parent=transform;
			}
			if(box==null)box=GetComponent<BoxCollider>();
			// Sits at the collider's centre, 15 units nearer the camera on z.
			icon.transform.localPosition=box.center+new Vector3(0,0,-15);
            // The marker is only switched on while the character is idle and not near an enemy.
            // Once on, it stays on until the outer condition fails.
            if (!icon.activeInHierarchy)
            {
                Character character_in = Character.getInstance();
                if (character_in != null && character_in.State == Character.ActionState.idle && !character_in.isNearEnemy)
                {
                    icon.SetActive(true);
                }
                
            }
			tk2dSprite sprite=icon.GetComponent<tk2dSprite>();
			// A special action takes precedence over the attack state.
			if(specialActionState!=string.Empty){
				if(sprite.CurrentSprite.name!="action_icon_"+specialActionState)sprite.SetSprite("action_icon_"+specialActionState);
				
				// Only RGB is compared, so alpha is ignored, and the colour is assigned only when
				// it differs.
				if(sprite.color.r!=Color.white.r||sprite.color.g!=Color.white.g||sprite.color.b!=Color.white.b){
					sprite.color=Color.white;
				}
			}else if(this.cursorState=="attack"){
				if(sprite.CurrentSprite.name!="action_icon_attack")sprite.SetSprite("action_icon_attack");
				
				if(sprite.color.r!=Color.red.r||sprite.color.g!=Color.red.g||sprite.color.b!=Color.red.b){
					sprite.color=Color.red;
				}
			}else{
                if (sprite.CurrentSprite.name != "action_icon_eye")
                {
                    sprite.SetSprite("action_icon_eye");
                }
				
				if(sprite.color.r!=Color.white.r||sprite.color.g!=Color.white.g||sprite.color.b!=Color.white.b){
					sprite.color=Color.white;
				}
			}
		}else{
			if(icon!=null){
				icon.SetActive(false);
			}
		}
	}
    /// <summary>
    /// The sender must be a UI_PC_GameplaySystemMenu.
    /// </summary>
    void onShowAlwaysChanged(object sender_in)
    {
        showAlways = ((UI_PC_GameplaySystemMenu)sender_in).toShowMarkers;
    }
	/// <summary>
	/// Unsubscribes so the notification center no longer calls back into a destroyed zone.
	/// </summary>
	void OnDestroy(){
        NotificationCenter.getI.removeCallback("uiShowMarkersChanged", onShowAlwaysChanged);
	}
}
