using System.Collections.Generic;

namespace Spine
{
	/// <summary>
	/// Changes a bone's local rotation.
	/// </summary>
	public class RotateTimeline : CurveTimeline
	{
		/// <summary>
		/// Offset from a frame's time to the previous frame's time. FRAME_VALUE is the offset from
		/// a time to its angle.
		/// </summary>
		protected const int PREV_FRAME_TIME = -2;
		protected const int FRAME_VALUE = 1;

		internal int boneIndex;
		internal float[] frames; // time, degrees, ...

		public RotateTimeline (int frameCount)
			: base(frameCount)
		{
			// Two floats per key frame, so frameCount 3 gives 6 entries.
			frames = new float[frameCount << 1];
		}

		/// <summary>
		/// Sets the index of the bone that will be modified.
		/// </summary>
		public int BoneIndex {
			get { return boneIndex; }
			set { boneIndex = value; }
		}

		/// <summary>
		/// The time and angle of each key frame.
		/// </summary>
		public float[] Frames {
			get { return frames; }
			set { frames = value; }
		}

		/// <summary>
		/// Sets the time and angle of the specified keyframe.
		/// </summary>
		public void SetFrame (int frameIndex, float time, float angle)
		{
			frameIndex *= 2;
			frames[frameIndex] = time;
			frames[frameIndex + 1] = angle;
		}

		/// <summary>
		/// Sets the bone's local rotation to the value for the specified time.
		/// </summary>
		/// <param name="skeleton">The skeleton whose bone this timeline will be applied to.</param>
		/// <param name="lastTime">The last time the timeline was applied to the skeleton.</param>
		/// <param name="time">The time the timeline was applied to the skeleton.</param>
		/// <param name="firedEvents">Any event timelines that are fired will have an entry added to this list.</param>
		/// <param name="alpha">A percentage between 0 and 1 that the timeline value will be used. If this is less than 1, the value will be mixed with
		/// the bone's current rotation.</param>
		public override void Apply (Skeleton skeleton, float lastTime, float time, List<Event> firedEvents, float alpha)
		{
			float[] frames = this.frames;
			if (time < frames[0])
				return; // Time is before first frame.

			Bone bone = skeleton.bones[boneIndex];

			if (time >= frames[frames.Length - 2]) {
				// Time is after last frame.
				float amount = bone.data.rotation + frames[frames.Length - 1] - bone.rotation;
				while (amount > 180)
					amount -= 360;
				while (amount < -180)
					amount += 360;
				bone.rotation += amount * alpha;
				return;
			}

			// Interpolate between the last frame and the current frame.
			int frame = Animation.binarySearch(frames, time, 2);
			float prevRotation = frames[frame - 1];
			float frameTime = frames[frame];
			// For example, keys at 1 and 2 with time 1.25 give 1 - (-0.75 / -1) = 0.25.
			float percent = 1 - (time - frameTime) / (frames[frame + PREV_FRAME_TIME] - frameTime);
			// Clamped to [0, 1]. Curve index is the earlier key's number, so frame 4 uses curve 1.
			percent = GetCurvePercent((frame >> 1) - 1, percent < 0 ? 0 : (percent > 1 ? 1 : percent));
			float rotationAmount = frames[frame + FRAME_VALUE] - prevRotation;
			while (rotationAmount > 180)
				rotationAmount -= 360;
			while (rotationAmount < -180)
				rotationAmount += 360;
			// The key-to-key delta is wrapped first, then the total change from the bone's current
			// rotation, before mixing by alpha.
			rotationAmount = bone.data.rotation + (prevRotation + rotationAmount * percent) - bone.rotation;
			while (rotationAmount > 180)
				rotationAmount -= 360;
			while (rotationAmount < -180)
				rotationAmount += 360;
			bone.rotation += rotationAmount * alpha;
		}
	}
}
