// Stand-in for the Spine runtime's Unity side (spine-unity): the skeleton data asset, the renderer
// and the animated skeleton component. Nothing is drawn; time advances in Update by
// Time.deltaTime * timeScale and drives the AnimationState's events.
using System;
using Spine;
using UnityEngine;

/// <summary>
/// The skeleton data of a component (no file behind it). Animations and skins are created by name
/// on first use; the host registers the ones code checks for beforehand with AddAnimations/AddSkins.
/// An asset: a clone of the component shares it.
/// </summary>
[Serializable]
public class SkeletonDataAsset
{
	SkeletonData skeletonData = new SkeletonData(null);
	AnimationStateData stateData;

	public SkeletonData GetSkeletonData(bool quiet) { return skeletonData; }

	public AnimationStateData GetAnimationStateData()
	{
		if (stateData == null) stateData = new AnimationStateData(skeletonData);
		return stateData;
	}

	public void AddAnimations(params string[] names) { foreach (string n in names) skeletonData.FindAnimation(n.Trim()); }

	public void AddSkins(params string[] names) { foreach (string n in names) skeletonData.FindSkin(n.Trim()); }
}

public class SkeletonRenderer : MonoBehaviour
{
	public SkeletonDataAsset skeletonDataAsset = new SkeletonDataAsset();
	public string initialSkinName;
	public Spine.Skeleton skeleton;
	/// <summary>Host side: comma-separated animation and skin names the data holds (prefabs set them).</summary>
	public string animationNames, skinNames;

	void Awake() { Initialize(); }

	/// <summary>Builds the component's own skeleton (and state) when it wakes or is cloned.</summary>
	protected virtual void Initialize() { Reset(); }

	/// <summary>Rebuilds the skeleton from the data and applies initialSkinName.</summary>
	public virtual void Reset()
	{
		if (skeletonDataAsset == null) return;
		if (!string.IsNullOrEmpty(animationNames)) skeletonDataAsset.AddAnimations(animationNames.Split(','));
		if (!string.IsNullOrEmpty(skinNames)) skeletonDataAsset.AddSkins(skinNames.Split(','));
		SkeletonData data = skeletonDataAsset.GetSkeletonData(false);
		if (data.Name == null && gameObject != null) data.Name = gameObject.name;
		skeleton = new Spine.Skeleton(data);
		if (!string.IsNullOrEmpty(initialSkinName)) skeleton.SetSkin(initialSkinName);
	}
}

public class SkeletonAnimation : SkeletonRenderer
{
	public float timeScale = 1;
	public bool loop;
	public Spine.AnimationState state;
	/// <summary>The animation asked for (AnimationName reads what is playing, null once a one-shot ended).</summary>
	public string _animationName;

	/// <summary>
	/// Setting a new name starts it on track 0 with the current loop flag (an empty one clears the
	/// track); setting the same name again does nothing, Reset() restarts it.
	/// </summary>
	public string AnimationName
	{
		get
		{
			TrackEntry entry = state == null ? null : state.GetCurrent(0);
			return entry == null ? null : entry.Animation.Name;
		}
		set
		{
			if (_animationName == value) return;
			if (state == null) Initialize();
			_animationName = value;
			if (state == null) return;
			if (string.IsNullOrEmpty(value)) state.ClearTrack(0);
			else state.SetAnimation(0, value, loop);
		}
	}

	/// <summary>
	/// The state is made once (an animation set before Awake keeps its subscribers).
	/// </summary>
	protected override void Initialize()
	{
		if (state == null && skeletonDataAsset != null)
			state = new Spine.AnimationState(skeletonDataAsset.GetAnimationStateData());
		base.Initialize();
	}

	/// <summary>
	/// Rebuilds the skeleton and plays the asked-for animation from its start with the current loop
	/// flag. The state and its subscribers are kept; restarting the animation already on the track
	/// raises no Start or End.
	/// </summary>
	public override void Reset()
	{
		base.Reset();
		if (state == null || string.IsNullOrEmpty(_animationName)) return;
		TrackEntry entry = state.GetCurrent(0);
		if (entry != null && entry.Animation.Name == _animationName) {
			entry.Time = 0;
			entry.Loop = loop;
		}
		else state.SetAnimation(0, _animationName, loop);
	}

	void Update()
	{
		if (state == null) return;
		float delta = Time.deltaTime * timeScale;
		skeleton.Update(delta);
		state.Update(delta);
	}
}
