// Stand-in for the Spine runtime (spine-csharp): the animation player. No skeleton data ships, so
// every animation lasts its Duration (Animation.DefaultDuration); Start is raised when one is set,
// one Event named after the animation at half its length, Complete at its end (every loop, with
// the loop count), End when it is replaced or cleared or when a non-looping one finishes.
using System.Collections.Generic;

namespace Spine
{
	public class TrackEntry
	{
		public Animation Animation { get; internal set; }
		public bool Loop { get; set; }
		public float Time { get; set; }

		public override string ToString() { return Animation.Name; }
	}

	public class AnimationState
	{
		public delegate void StartEndDelegate(AnimationState state, int trackIndex);
		public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);
		public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

		public event StartEndDelegate Start, End;
		public event EventDelegate Event;
		public event CompleteDelegate Complete;

		const float Epsilon = 0.0001f;
		readonly List<TrackEntry> tracks = new List<TrackEntry>();

		public AnimationStateData Data { get; private set; }

		public AnimationState(AnimationStateData data) { Data = data; }

		public TrackEntry GetCurrent(int trackIndex) { return trackIndex < tracks.Count ? tracks[trackIndex] : null; }

		/// <summary>Plays the animation (created by name when the data lacks it) from its start, replacing the current one.</summary>
		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			TrackEntry entry = new TrackEntry { Animation = Data.SkeletonData.FindAnimation(animationName), Loop = loop };
			ClearTrack(trackIndex);
			while (tracks.Count <= trackIndex) tracks.Add(null);
			tracks[trackIndex] = entry;
			if (Start != null) Start(this, trackIndex);
			return entry;
		}

		public void ClearTrack(int trackIndex)
		{
			TrackEntry current = GetCurrent(trackIndex);
			if (current == null) return;
			tracks[trackIndex] = null;
			if (End != null) End(this, trackIndex);
		}

		public void ClearTracks()
		{
			for (int i = 0; i < tracks.Count; i++) ClearTrack(i);
		}

		/// <summary>Advances every track by delta seconds, raising the events passed on the way.</summary>
		public void Update(float delta)
		{
			if (delta <= 0) return;
			for (int i = 0; i < tracks.Count; i++)
				if (tracks[i] != null) Advance(i, tracks[i], delta);
		}

		void Advance(int trackIndex, TrackEntry entry, float delta)
		{
			float from = entry.Time, to = from + delta, length = System.Math.Max(entry.Animation.Duration, 0.001f);
			entry.Time = to;
			// Loop k runs from k*length to (k+1)*length with its event in the middle. Times within
			// Epsilon count as reached, so summed frame steps (30 x 1/30 s) end a 1 s loop. A handler
			// may replace the entry; its later events are then dropped.
			from += Epsilon;
			to += Epsilon;
			for (int k = (int)(from / length); ; k++) {
				float eventTime = k * length + length / 2, endTime = (k + 1) * length;
				if (eventTime > to) return;
				if (eventTime > from) {
					if (Event != null) Event(this, trackIndex, new Event(new EventData(entry.Animation.Name)));
					if (GetCurrent(trackIndex) != entry) return;
				}
				if (endTime > to) return;
				if (endTime > from) {
					if (Complete != null) Complete(this, trackIndex, k + 1);
					if (GetCurrent(trackIndex) != entry) return;
					if (!entry.Loop) {
						ClearTrack(trackIndex);
						return;
					}
				}
			}
		}
	}
}
