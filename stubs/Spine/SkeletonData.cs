// Stand-in for the Spine runtime (spine-csharp): skeleton data, skins, slots, bones and events. No
// skeleton data ships (art), so animations, skins and slots are known by name only: they are
// created on first use or registered by the host, and every animation lasts Animation.DefaultDuration.
using System.Collections.Generic;

namespace Spine
{
	public class Animation
	{
		/// <summary>Length in seconds of every animation (at time scale 1).</summary>
		public const float DefaultDuration = 1f;

		public string Name { get; private set; }
		public float Duration { get; set; }

		public Animation(string name) { Name = name; Duration = DefaultDuration; }

		public override string ToString() { return Name; }

		/// <summary>
		/// Index (in floats) of the first key frame after target, in a list of frames of step
		/// floats each whose first float is the frame's time. Never returns the first frame.
		/// </summary>
		internal static int binarySearch(float[] values, float target, int step)
		{
			int low = 1, high = values.Length / step - 1;
			while (low < high) {
				int mid = (low + high) >> 1;
				if (values[mid * step] > target) high = mid;
				else low = mid + 1;
			}
			return low * step;
		}
	}

	public class EventData
	{
		public string Name { get; private set; }

		public EventData(string name) { Name = name; }

		public override string ToString() { return Name; }
	}

	public class Event
	{
		public EventData Data { get; private set; }

		public Event(EventData data) { Data = data; }

		public override string ToString() { return Data.Name; }
	}

	public class Skin
	{
		public string Name { get; private set; }

		public Skin(string name) { Name = name; }

		public override string ToString() { return Name; }
	}

	public class SlotData
	{
		public string Name { get; private set; }
		/// <summary>Attachment shown in the slot (null for none).</summary>
		public string AttachmentName { get; set; }

		public SlotData(string name) { Name = name; }
	}

	public class BoneData
	{
		internal float rotation;

		public string Name { get; private set; }

		public BoneData(string name, float rotation = 0) { Name = name; this.rotation = rotation; }
	}

	public class Bone
	{
		internal BoneData data;
		internal float rotation;

		public Bone(BoneData data) { this.data = data; rotation = data.rotation; }
	}

	/// <summary>What a skeleton is made of; lists are live, so names registered later show up in them.</summary>
	public class SkeletonData
	{
		public string Name { get; set; }
		public List<Skin> Skins { get; private set; }
		public List<Animation> Animations { get; private set; }
		public List<SlotData> Slots { get; private set; }
		public List<BoneData> Bones { get; private set; }

		public SkeletonData(string name)
		{
			Name = name;
			Skins = new List<Skin>();
			Animations = new List<Animation>();
			Slots = new List<SlotData>();
			Bones = new List<BoneData>();
		}

		/// <summary>The animation with this name, created when absent.</summary>
		public Animation FindAnimation(string name)
		{
			Animation a = Animations.Find(x => x.Name == name);
			if (a == null) Animations.Add(a = new Animation(name));
			return a;
		}

		/// <summary>The skin with this name, created when absent.</summary>
		public Skin FindSkin(string name)
		{
			Skin s = Skins.Find(x => x.Name == name);
			if (s == null) Skins.Add(s = new Skin(name));
			return s;
		}

		/// <summary>The slot with this name, created when absent.</summary>
		public SlotData FindSlot(string slotName)
		{
			SlotData s = Slots.Find(x => x.Name == slotName);
			if (s == null) Slots.Add(s = new SlotData(slotName));
			return s;
		}
	}

	public class AnimationStateData
	{
		public SkeletonData SkeletonData { get; private set; }

		public AnimationStateData(SkeletonData skeletonData) { SkeletonData = skeletonData; }
	}

	/// <summary>One posed instance of a SkeletonData: its bones, its skin and its clock.</summary>
	public class Skeleton
	{
		internal List<Bone> bones;

		public SkeletonData Data { get; private set; }
		public Skin Skin { get; private set; }
		public float Time { get; set; }

		public Skeleton(SkeletonData data)
		{
			Data = data;
			bones = data.Bones.ConvertAll(b => new Bone(b));
		}

		public void SetSkin(string skinName) { Skin = string.IsNullOrEmpty(skinName) ? null : Data.FindSkin(skinName); }

		public void Update(float delta) { Time += delta; }
	}

	/// <summary>A timeline whose key frames are joined by linear, stepped or Bezier curves.</summary>
	public abstract class CurveTimeline : Timeline
	{
		const float Linear = 0, Stepped = 1, Bezier = 2;
		// Per curve between key frame i and i+1: type, cx1, cy1, cx2, cy2.
		readonly float[] curves;

		public CurveTimeline(int frameCount) { curves = new float[System.Math.Max(0, frameCount - 1) * 5]; }

		public int FrameCount { get { return curves.Length / 5 + 1; } }

		public void SetLinear(int frameIndex) { curves[frameIndex * 5] = Linear; }

		public void SetStepped(int frameIndex) { curves[frameIndex * 5] = Stepped; }

		/// <summary>Cubic Bezier from (0,0) to (1,1) with control points (cx1,cy1) and (cx2,cy2), x in [0,1].</summary>
		public void SetCurve(int frameIndex, float cx1, float cy1, float cx2, float cy2)
		{
			int i = frameIndex * 5;
			curves[i] = Bezier;
			curves[i + 1] = cx1; curves[i + 2] = cy1; curves[i + 3] = cx2; curves[i + 4] = cy2;
		}

		/// <summary>Maps the linear progress percent between key frames frameIndex and frameIndex+1 through its curve.</summary>
		public float GetCurvePercent(int frameIndex, float percent)
		{
			int i = frameIndex * 5;
			if (curves[i] == Stepped) return 0;
			if (curves[i] == Linear) return percent;
			// x(t) rises with t for control x in [0,1]: halve the interval until x(t) = percent.
			float low = 0, high = 1, t = percent;
			for (int n = 0; n < 24; n++) {
				t = (low + high) / 2;
				if (Cubic(t, curves[i + 1], curves[i + 3]) < percent) low = t;
				else high = t;
			}
			return Cubic(t, curves[i + 2], curves[i + 4]);
		}

		static float Cubic(float t, float p1, float p2)
		{
			float u = 1 - t;
			return 3 * u * u * t * p1 + 3 * u * t * t * p2 + t * t * t;
		}

		public abstract void Apply(Skeleton skeleton, float lastTime, float time, List<Event> firedEvents, float alpha);
	}

	// Named by the src attachment-loader and texture-loader interfaces; nothing is loaded.
	public class AtlasPage { public string name; }
	public class RegionAttachment { public string Name; }
	public class MeshAttachment { public string Name; }
	public class SkinnedMeshAttachment { public string Name; }
	public class BoundingBoxAttachment { public string Name; }
}
