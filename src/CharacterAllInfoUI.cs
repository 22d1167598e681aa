/*
 * Shows the hero's health, damage and food values as text on a stats panel. Each call to
 * updateStats looks up the child text meshes and the scene object named "Character" again, so the
 * panel shows whatever that object holds at the moment of the call.
 */
using UnityEngine;

public class CharacterAllInfoUI : MonoBehaviour
{
	tk2dTextMesh nameTxt;
	tk2dTextMesh healthTxt;
	tk2dTextMesh damageTxt;
	tk2dTextMesh hungeTxt;
	tk2dSprite characterAvatar;
	Character character;
	
	public void updateStats ()
	{
		nameTxt = transform.FindChild("character_name").GetComponent<tk2dTextMesh>();
		healthTxt = transform.FindChild("health_num_txt").GetComponent<tk2dTextMesh>();
		damageTxt = transform.FindChild("damage_num_txt").GetComponent<tk2dTextMesh>();
		hungeTxt = transform.FindChild("food_num_txt").GetComponent<tk2dTextMesh>();
		
		character = GameObject.Find("Character").GetComponent<Character>();
		
		// tk2d text meshes only rebuild their geometry on Commit, so each changed text is
		// committed right after it is set.
		healthTxt.text = character.model.health.ToString();
		healthTxt.Commit();
		damageTxt.text = character.model.damage.ToString();
		damageTxt.Commit();
		hungeTxt.text = character.model.food.ToString();
		hungeTxt.Commit();
	}	
}
