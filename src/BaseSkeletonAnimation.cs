/*
 * Wraps a Spine SkeletonAnimation so gameplay code can switch animations and skins by name, flip,
 * pause and resume, and hear of completed animations and Spine events through two C# events. Awake
 * caches the data asset's skin and animation lists, and every name lookup is checked against them
 * before the Spine component is touched. An optional connectedAnimation follows each animation
 * change and flip, and can trail this object's x position. Speed comes from EnemiesManager's
 * gameplay speed, and a time scale of 0 means paused.
 */
using System;
using System.Collections.Generic;
using Spine;
using UnityEngine;
 
public class BaseSkeletonAnimation : MonoBehaviour {
	
	public BaseSkeletonAnimation connectedAnimation;
	public bool isTrackPosition=false;
	public bool isFlippedX = false;
	private bool isFlippedY = false;
	public SkeletonAnimation skeletonAnimation;
	private List<Spine.Skin> skins;
	private List<Spine.Animation> animations;
	private bool isPaused = false;
	
	public event Action<BaseSkeletonAnimation> onAnimationFinished_evnt;
	public event Action<string> onAnimationEvent_evnt;
	
	/// <summary>
	/// Runs after Awake, so skeletonAnimation is already resolved here; every re-enable also clears
	/// a pause.
	/// </summary>
	void OnEnable(){
		play();
	}

	void Awake(){
		if (skeletonAnimation == null)
		{
			skeletonAnimation = gameObject.GetComponent<SkeletonAnimation>();
		}
		
		skins = skeletonAnimation.skeletonDataAsset.GetSkeletonData(false).Skins;
		animations = skeletonAnimation.skeletonDataAsset.GetAnimationStateData().SkeletonData.Animations;
		
		NotificationCenter.getI.addCallback("gameplaySpeedChanged", changeTimeScale);
	}
	
	//animation methods
	public void changeAnimation(string animationName_in, bool isLoop_in, bool isHard = false){
		// The connected animation is changed first and on its own terms, even when this skeleton
		// lacks the name or already plays it.
		if(connectedAnimation!=null) {
			connectedAnimation.changeAnimation(animationName_in, isLoop_in, isHard);
		}
		if (!checkAnimationForAvailible(animationName_in))
		{
			return;
		}

		// checkCurrentAnimation is true when the name differs, so asking for the animation already
		// playing does nothing unless isHard restarts it.
		if (!checkCurrentAnimation(animationName_in) && !isHard) 
		{
			return;
		}

		skeletonAnimation.AnimationName = animationName_in;
		skeletonAnimation.loop = isLoop_in;
		
		resetAnimation();
		
		// Removing before adding keeps repeated calls from stacking duplicate Complete and Event
		// handlers.
		skeletonAnimation.state.Complete -= animationIsEnded;
		skeletonAnimation.state.Complete += animationIsEnded;
		
		skeletonAnimation.state.Event -= onAnimationEvent;
		skeletonAnimation.state.Event += onAnimationEvent;
	}

	bool checkAnimationForAvailible(string animationName_in){
		if (animations == null)
		{
			return false;
		}
		bool isCurrectAnimation = false;
		for (int i = 0; i < animations.Count; i++) 
		{
			if (animations[i].Name == animationName_in) 
			{
				isCurrectAnimation = true;
				break;
			}
		}
		if (!isCurrectAnimation) 
		{
			Debug.Log("No animation with name = "+animationName_in+" for object with name = "+
			          skeletonAnimation.skeletonDataAsset.GetSkeletonData(false).Name);
		}
		
		return isCurrectAnimation;
	}

	bool checkCurrentAnimation(string animationName_in){
		return skeletonAnimation.AnimationName!=animationName_in;
	}

	//skin methods
	public void changeSkin(string skinName_in){
		if (!checkSkin(skinName_in))
		{
			return;
		}
	  skeletonAnimation.skeleton.SetSkin(skinName_in);
	  skeletonAnimation.initialSkinName=skinName_in;
	  resetAnimation();
	}

	bool checkSkin(string skinName_in){
		bool isCurrectSkin = false;
		for (int i = 0; i < skins.Count; i++) 
		{
			if (skins[i].Name == skinName_in) 
			{
				isCurrectSkin = true;
				break;
			}
		}
		if (!isCurrectSkin) 
		{
			Debug.Log("No skin with name = "+skinName_in+" for object with name = "+
			          skeletonAnimation.skeletonDataAsset.GetSkeletonData(false).Name);
		}
		
		return isCurrectSkin;
	}

	void resetAnimation(){
		skeletonAnimation.Reset();
	}
  	
	//other funcs
	public void changeFlipX(bool flipX_in){
		if (flipX_in == isFlippedX){
			return;
		}
		isFlippedX = flipX_in;
		// Only the signs come from the flags; the current magnitudes are kept and z is set to 1.
		int flipX = isFlippedX ? -1 : 1;
		int flipY = isFlippedY ? -1 : 1;
		transform.localScale = new Vector3(Math.Abs(transform.localScale.x)*flipX,Math.Abs(transform.localScale.y*flipY),1);
		if (connectedAnimation != null) {
			// Copies the animation name directly, skipping the connected object's own
			// changeAnimation checks.
			connectedAnimation.skeletonAnimation.AnimationName = skeletonAnimation.AnimationName;
			connectedAnimation.changeFlipX(flipX_in);
		}

	}
	
	void animationIsEnded(Spine.AnimationState state, int trackIndex, int loopCount){
		if (onAnimationFinished_evnt != null) 
		{
			onAnimationFinished_evnt(this);
		}
	}
	
	public SkeletonAnimation getSkeletonAnimation(){
		return skeletonAnimation;
	}
	
	public void randomSkin() {
		string skinName = getRandomSkinName();
		if (skinName != string.Empty)
		{
			changeSkin(skinName);
		}
	}
	
	string getRandomSkinName(){
		System.Random rnd = new System.Random();
		int skinIndex = 0;
		// Next(1, Count) draws indices 1 to Count - 1, so with 4 skins it picks 1, 2 or 3. Index 0
		// is used only when there is one skin, and a null list gives the empty string that
		// randomSkin skips.
		if (skins!=null && skins.Count>1)
		{
			skinIndex = rnd.Next(1, skins.Count);
		}
		string skinName = string.Empty;
		if (skins!=null)
		{
			skinName = skins[skinIndex].ToString();
		}
		
		return skinName;
	}

	void Update(){
		if (connectedAnimation != null && isTrackPosition) {
			// At x = 668 the offset from 568 is 100, scaledDelta is 7 and the connected object
			// moves to x = 661, keeping its y and z.
			float deltaPosition = transform.position.x-568f;
			float scaledDelta = deltaPosition/100*7f;

			connectedAnimation.transform.position = new Vector3(transform.position.x- scaledDelta,connectedAnimation.transform.position.y,connectedAnimation.transform.position.z);
		}
		// A time scale of 0 is skipped so a paused animation stays paused.
		if (skeletonAnimation.timeScale != 0  && skeletonAnimation.timeScale != EnemiesManager.getI.currentGameplaySpeed){
			skeletonAnimation.timeScale = EnemiesManager.getI.currentGameplaySpeed;
		}
	}
	
	public void changeTimeScale(object sender_in){
		if (!isPaused){
			skeletonAnimation.timeScale = EnemiesManager.getI.currentGameplaySpeed;
		}
	}
	
	public void pause(){
		isPaused = true;
		if (skeletonAnimation != null) {
			skeletonAnimation.timeScale = 0;
		}
	}
	
	public void play(){
		isPaused = false;
		skeletonAnimation.timeScale = EnemiesManager.getI.currentGameplaySpeed;
	}
	
	void onAnimationEvent(Spine.AnimationState state, int trackIndex, Spine.Event e){
		if(onAnimationEvent_evnt!=null){
			onAnimationEvent_evnt(e.Data.Name);
		}
	}
	
}
