/*
 * Fills the character sheet from the character's stored specs: the four stats (speed, dexterity,
 * strength, accuracy) with their derived percentages and weapon bonuses, experience, level, health
 * and hunger. refresh runs each time the panel is enabled and on every "updateCharacterStats"
 * notification. While free skill points remain, each stat has a plus button that spends one point,
 * raises that stat by checkForPerk's amount, saves the specs and refreshes, then broadcasts so
 * other UI updates. Hover detectors show a description per stat, matched by the detector object's
 * name. Localized labels are looked up once and cached in fields.
 */
using System;
using UnityEngine;

public class UI_PC_CharacterSpecifications : MonoBehaviour
{
        /// <summary>
        /// Inspector-assigned widgets. Each stat has a value text, an info text, a plus button, a
        /// description object and a hover detector; accuracy has no weapon-bonus text.
        /// </summary>
        public tk2dTextMesh speedNum_txt;
		public tk2dTextMesh speedWeaponInfo_txt;
        public tk2dTextMesh speedInfo_txt;
        public tk2dUIItem speedPlusBtn;
	
		public GameObject speedDescription;
		public tk2dUIItem speedHoverDetector;
	
		public tk2dTextMesh dexterityNum_txt;
		public tk2dTextMesh dexterityWeaponInfo_txt;
        public tk2dTextMesh dexterityInfo_txt;
        public tk2dUIItem dexterityPlusBtn;
	
		public GameObject dexterityDescription;
		public tk2dUIItem dexterityHoverDetector;
	
        public tk2dTextMesh strengthNum_txt;
		public tk2dTextMesh strengthWeaponInfo_txt;
        public tk2dTextMesh strengthInfo_txt;
        public tk2dUIItem strengthPlusBtn;
	
		public GameObject strengthDescription;
		public tk2dUIItem strengthHoverDetector;
	
        public tk2dTextMesh accuracyNum_txt;
        public tk2dTextMesh accuracyInfo_txt;
        public tk2dUIItem accuracyPlusBtn;
	
		public GameObject accuracyDescription;
		public tk2dUIItem accuracyHoverDetector;
	
        public tk2dTextMesh levelNum_txt;
        public tk2dUIProgressBar experienceBar;	
        public tk2dTextMesh experienceText;
	
        public tk2dTextMesh skillPoints_txt;
        public tk2dSprite skillsBorder;	
	
        public tk2dTextMesh health_txt;
		public tk2dUIProgressBar healthBar;
        public tk2dTextMesh hunger_txt;
		public tk2dUIProgressBar hungerBar;
	
		public tk2dTextMesh characterName;
		/// <summary>
		/// Cached localized labels; an empty string means "not fetched yet", so a lookup that
		/// returns empty is repeated on every refresh.
		/// </summary>
		string speedString=string.Empty;
		string dexterityString=string.Empty;
		string strengthString=string.Empty;
		string accuracyString=string.Empty;
		string speedSpecString=string.Empty;
		string dexteritySpecString=string.Empty;
		string strengthSpecString=string.Empty;
		string accuracySpecString=string.Empty;
		string speedWeaponSpecString=string.Empty;
		string dexterityWeaponSpecString=string.Empty;
		string strengthWeaponSpecString=string.Empty;

		// Use this for initialization
		void Start(){
			// All four hover detectors share one pair of handlers, which tell them apart by the
			// detector's GameObject name.
			speedPlusBtn.OnUp+=onSpeedBtn;
			dexterityPlusBtn.OnUp+=onDexterityBtn;
			strengthPlusBtn.OnUp+=onStrengthBtn;
			accuracyPlusBtn.OnUp+=onAccuracyBtn;
			speedHoverDetector.OnHoverOverUIItem+=onSkillHoverOver;
			dexterityHoverDetector.OnHoverOverUIItem+=onSkillHoverOver;
			strengthHoverDetector.OnHoverOverUIItem+=onSkillHoverOver;
			accuracyHoverDetector.OnHoverOverUIItem+=onSkillHoverOver;
			speedHoverDetector.OnHoverOutUIItem+=onSkillHoverOut;
			dexterityHoverDetector.OnHoverOutUIItem+=onSkillHoverOut;
			strengthHoverDetector.OnHoverOutUIItem+=onSkillHoverOut;
			accuracyHoverDetector.OnHoverOutUIItem+=onSkillHoverOut;
			NotificationCenter.getI.addCallback("updateCharacterStats",refresh);
		}
		/// <summary>
		/// Runs on every enable, so the sheet is current whenever it is opened, even without a
		/// notification.
		/// </summary>
		void OnEnable(){
			refresh();
		}
        /// <summary>
        /// The sender is ignored, so it can serve both as a notification callback and as a direct
        /// call.
        /// </summary>
        void refresh(object sender_in=null)
        {
			if(speedString==string.Empty)speedString=LanguageManager.Instance.GetTextValue("Speed");
			if(dexterityString==string.Empty)dexterityString=LanguageManager.Instance.GetTextValue("Dexterity");
			if(strengthString==string.Empty)strengthString=LanguageManager.Instance.GetTextValue("Strength");
			if(accuracyString==string.Empty)accuracyString=LanguageManager.Instance.GetTextValue("Accuracy");
			if(speedSpecString==string.Empty)speedSpecString=LanguageManager.Instance.GetTextValue("speed_main_spec");
			if(dexteritySpecString==string.Empty)dexteritySpecString=LanguageManager.Instance.GetTextValue("dexterity_main_spec");
			if(strengthSpecString==string.Empty)strengthSpecString=LanguageManager.Instance.GetTextValue("strength_main_spec");
			if(accuracySpecString==string.Empty)accuracySpecString=LanguageManager.Instance.GetTextValue("accuracy_main_spec");
			if(speedWeaponSpecString==string.Empty)speedWeaponSpecString=LanguageManager.Instance.GetTextValue("speed_weapon_spec");
			if(dexterityWeaponSpecString==string.Empty)dexterityWeaponSpecString=LanguageManager.Instance.GetTextValue("dexterity_weapon_spec");
			if(strengthWeaponSpecString==string.Empty)strengthWeaponSpecString=LanguageManager.Instance.GetTextValue("strength_weapon_spec");
	
			// One factor is shared by the weapon-bonus lines of speed, dexterity and strength.
			float weaponFactor=float.Parse(Character.getInstance().model.specs.getDataValue("weapon_bonus_factor"));
			
            // Each stat is read as an integer, then used as a float for the percentages. Example:
            // speed 5 with speed_factor 2 shows the speed label then "10%"; with
            // weapon_bonus_factor 0.5 the weapon line reads "+2.5" before its label.
            float speed=Convert.ToInt32( Character.getInstance().model.specs.getDataValue("speed"));
            this.speedNum_txt.text = speedString + ": " + speed.ToString();
            this.speedNum_txt.Commit();
            float speedFactor=float.Parse(Character.getInstance().model.specs.getDataValue("speed_factor"));
            // Speed and strength put the percentage after their label; dexterity and accuracy put
            // "+n%" before it.
            this.speedInfo_txt.text = speedSpecString + speed*speedFactor + "%";
            this.speedInfo_txt.Commit();
			this.speedWeaponInfo_txt.text="+" + (speed*weaponFactor) + speedWeaponSpecString;
			this.speedWeaponInfo_txt.Commit();
			
            float dexterity=Convert.ToInt32( Character.getInstance().model.specs.getDataValue("dexterity"));
            this.dexterityNum_txt.text = dexterityString + ": " + dexterity.ToString();
            this.dexterityNum_txt.Commit();
            float dexterityFactor=float.Parse(Character.getInstance().model.specs.getDataValue("dexterity_factor"));
			// Example: dexterity 4 with dexterity_factor 1.5 reads "+6%" followed by the dexterity
			// spec text.
			this.dexterityInfo_txt.text = "+" + dexterity*dexterityFactor + "%" + dexteritySpecString;
            this.dexterityInfo_txt.Commit();
			this.dexterityWeaponInfo_txt.text="+" + (dexterity*weaponFactor) + dexterityWeaponSpecString;
			this.dexterityWeaponInfo_txt.Commit();
			
            float strength=Convert.ToInt32( Character.getInstance().model.specs.getDataValue("strength"));
            this.strengthNum_txt.text = strengthString + ": " + strength.ToString();
            this.strengthNum_txt.Commit();
            float strengthFactor=float.Parse(Character.getInstance().model.specs.getDataValue("strength_factor"));
            // Same layout as speed: spec label then value times factor, e.g. strength 3 with
            // factor 2 reads "...6%".
            this.strengthInfo_txt.text = strengthSpecString + strength*strengthFactor + "%";
            this.strengthInfo_txt.Commit();
			this.strengthWeaponInfo_txt.text="+" + (strength*weaponFactor) + strengthWeaponSpecString;
			this.strengthWeaponInfo_txt.Commit();
			
            float accuracy=Convert.ToInt32( Character.getInstance().model.specs.getDataValue("accuracy"));
            this.accuracyNum_txt.text = accuracyString + ": " + accuracy.ToString();
            this.accuracyNum_txt.Commit();
            float accuracyFactor=float.Parse(Character.getInstance().model.specs.getDataValue("accuracy_factor"));
			// Accuracy has no weapon line, so weaponFactor is not applied here.
			this.accuracyInfo_txt.text = "+" + accuracy*accuracyFactor + "%" + accuracySpecString;
            this.accuracyInfo_txt.Commit();

            // Bar fraction, e.g. 30 of 120 experience gives 0.25; the text beside it shows the two
            // stored strings as they are.
            this.experienceBar.Value = float.Parse(Character.getInstance().model.specs.getDataValue("experience_points")) / float.Parse(Character.getInstance().model.specs.getDataValue("experience_points_max"));
            this.experienceText.text = Character.getInstance().model.specs.getDataValue("experience_points") + "/" + Character.getInstance().model.specs.getDataValue("experience_points_max");
			this.experienceText.Commit();
			this.levelNum_txt.text = LanguageManager.Instance.GetTextValue("Level") + ": " + Character.getInstance().model.specs.getDataValue("level_num");
			this.levelNum_txt.Commit();
						
			// Health and hunger come from the model, not the specs store that the stats use.
			this.health_txt.text = LanguageManager.Instance.GetTextValue("Health") + ": " + Character.getInstance().model.health + "/" + Character.getInstance().model.maxHealth;
            this.health_txt.Commit();
            this.healthBar.Value = Character.getInstance().model.health / Character.getInstance().model.maxHealth;
			
			this.hunger_txt.text = LanguageManager.Instance.GetTextValue("Hunger") + ": " + Character.getInstance().model.food + "/" + Character.getInstance().model.maxFood;
			this.hunger_txt.Commit();
            this.hungerBar.Value = Character.getInstance().model.food / Character.getInstance().model.maxFood;

			// Runs after the numbers so that the border, the point count and the plus buttons
			// match the current free_skill_points.
			checkFreeSkills();
			// A result of -1 is taken as "not in the inventory". Holding the item moves cutscene
			// "end_1" on to "end_2" and renames the character. This class writes characterName
			// only here.
			if(Character.getInstance().model.checkInventoryContainsItem("maniac_photo")!=-1){
				if(CutscenesManager.getI.getCurrentCutscene()=="end_1")CutscenesManager.getI.setCurrentCutscene("end_2");
				this.characterName.text = "Mechanic";
				this.characterName.Commit();
			}
        }
		/// <summary>
		/// The plus buttons are visible only while at least one point is free, and that visibility
		/// is what limits the handlers below. The two branches differ only in colours and in the
		/// buttons' visibility.
		/// </summary>
		void checkFreeSkills(){
            int freeSkillPoints = Convert.ToInt32(Character.getInstance().model.getSpecs().getDataValue("free_skill_points"));
            if (freeSkillPoints > 0)
            {
                this.skillsBorder.color = new Color(0.09803922f, 0.35686275f, 0.3882353f);
                this.skillPoints_txt.color = new Color(0.16862746f, 0.5411765f, 0.60784316f);
                this.skillPoints_txt.text = LanguageManager.Instance.GetTextValue("Skill points") + ": " + freeSkillPoints;
                this.skillPoints_txt.Commit();

                this.speedPlusBtn.gameObject.SetActive(true);
                this.dexterityPlusBtn.gameObject.SetActive(true);
                this.strengthPlusBtn.gameObject.SetActive(true);
                this.accuracyPlusBtn.gameObject.SetActive(true);
			}else{
                this.skillsBorder.color = new Color(0.1882353f, 0.16078432f,0.16078432f);
                this.skillPoints_txt.color = new Color(0.1882353f, 0.16078432f, 0.16078432f);
                this.skillPoints_txt.text = LanguageManager.Instance.GetTextValue("Skill points") + ": " + freeSkillPoints;
                this.skillPoints_txt.Commit();

                this.speedPlusBtn.gameObject.SetActive(false);
                this.dexterityPlusBtn.gameObject.SetActive(false);
                this.strengthPlusBtn.gameObject.SetActive(false);
                this.accuracyPlusBtn.gameObject.SetActive(false);
			}
		}

        /// <summary>
        /// Example: 3 free points and speed 5 become 2 points and speed 6 (or more under the perk).
        /// Saving comes before the broadcasts so listeners read the stored values. Posting
        /// "updateCharacterStats" also runs refresh again through this panel's own subscription.
        /// </summary>
        void onSpeedBtn()
        {
            DbObject characterSpecs = Character.getInstance().model.getSpecs();
            int freeSkillPoints = Convert.ToInt32(characterSpecs.getDataValue("free_skill_points"));
            freeSkillPoints--;

            int speed = Convert.ToInt32(characterSpecs.getDataValue("speed"));
            speed += checkForPerk();

            characterSpecs.setDataValue("free_skill_points", freeSkillPoints);
            characterSpecs.setDataValue("speed", speed);
            DbManager.instance.save(characterSpecs);
            refresh();
			NotificationCenter.getI.postNotification("refreshWeaponsChanger",this);
			NotificationCenter.getI.postNotification("updateCharacterStats",this);
        }
        /// <summary>
        /// Same steps as onSpeedBtn, applied to dexterity.
        /// </summary>
        void onDexterityBtn()
        {
            DbObject characterSpecs = Character.getInstance().model.getSpecs();
            int freeSkillPoints = Convert.ToInt32(characterSpecs.getDataValue("free_skill_points"));
            freeSkillPoints--;

            int dexterity = Convert.ToInt32(characterSpecs.getDataValue("dexterity"));
            dexterity += checkForPerk();

            characterSpecs.setDataValue("free_skill_points", freeSkillPoints);
            characterSpecs.setDataValue("dexterity", dexterity);
            DbManager.instance.save(characterSpecs);
            refresh();
			NotificationCenter.getI.postNotification("refreshWeaponsChanger",this);
			NotificationCenter.getI.postNotification("updateCharacterStats",this);
        }
        /// <summary>
        /// Same steps as onSpeedBtn, applied to strength.
        /// </summary>
        void onStrengthBtn()
        {
            DbObject characterSpecs = Character.getInstance().model.getSpecs();
            int freeSkillPoints = Convert.ToInt32(characterSpecs.getDataValue("free_skill_points"));
            freeSkillPoints--;

            int strength = Convert.ToInt32(characterSpecs.getDataValue("strength"));
            strength += checkForPerk();

            characterSpecs.setDataValue("free_skill_points", freeSkillPoints);
            characterSpecs.setDataValue("strength", strength);
            DbManager.instance.save(characterSpecs);
            refresh();
			NotificationCenter.getI.postNotification("refreshWeaponsChanger",this);
			NotificationCenter.getI.postNotification("updateCharacterStats",this);
        }
        /// <summary>
        /// Same steps as onSpeedBtn, applied to accuracy.
        /// </summary>
        void onAccuracyBtn()
        {
            DbObject characterSpecs = Character.getInstance().model.getSpecs();
            int freeSkillPoints = Convert.ToInt32(characterSpecs.getDataValue("free_skill_points"));
            freeSkillPoints--;

            int accuracy = Convert.ToInt32(characterSpecs.getDataValue("accuracy"));
            accuracy += checkForPerk();

            characterSpecs.setDataValue("free_skill_points", freeSkillPoints);
            characterSpecs.setDataValue("accuracy", accuracy);
            DbManager.instance.save(characterSpecs);
            refresh();
			NotificationCenter.getI.postNotification("refreshWeaponsChanger",this);
			NotificationCenter.getI.postNotification("updateCharacterStats",this);
        }
        /// <summary>
        /// Returns 1 per point spent. Under "PASSIVE_PERK_7" it returns a random 1 to 8, because
        /// Random.Next's upper bound is exclusive, using a new System.Random each call.
        /// </summary>
        int checkForPerk()
        {
            int toAdd = 1;
            if (SettingsManager.getI.passivePerk == "PASSIVE_PERK_7")
            {
                System.Random r=new System.Random();
                toAdd = r.Next(1, 9);
            }
            return toAdd;
        }
		/// <summary>
		/// Names other than the four listed are ignored, so a renamed detector silently stops
		/// showing its description.
		/// </summary>
		void onSkillHoverOver(tk2dUIItem hoverDetector){
			switch(hoverDetector.name){
			case "speed":speedDescription.SetActive(true);break;
			case "strength":strengthDescription.SetActive(true);break;
			case "dexterity":dexterityDescription.SetActive(true);break;
			case "accuracy":accuracyDescription.SetActive(true);break;
			}
		}
		/// <summary>
		/// Mirrors onSkillHoverOver and must use the same names.
		/// </summary>
		void onSkillHoverOut(tk2dUIItem hoverDetector){
			switch(hoverDetector.name){
			case "speed":speedDescription.SetActive(false);break;
			case "strength":strengthDescription.SetActive(false);break;
			case "dexterity":dexterityDescription.SetActive(false);break;
			case "accuracy":accuracyDescription.SetActive(false);break;
			}
		}
}
