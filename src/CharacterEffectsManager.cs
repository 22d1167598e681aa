using UnityEngine;

/// <summary>
/// Plays the named one-shot effects (blood) of the hero or an enemy: the "effects" child holds a
/// skeleton whose animations are the effects.
/// </summary>
public class CharacterEffectsManager : MonoBehaviour
{
	public void playEffect(string effectName)
	{
		SkeletonAnimation effect = GetComponent<SkeletonAnimation>();
		if (effect == null)
			return;

		effect.loop = false;
		effect.AnimationName = effectName;
		effect.Reset();
	}
}
