// Plain stand-in for the Spine runtime's animation state: tracks of blank animations that only take time.
using System.Collections.Generic;

namespace Spine
{
	public class AnimationState
	{
		private class Track
		{
			public TrackEntry current;
			public Queue<TrackEntry> queue = new Queue<TrackEntry>();
		}

		private Dictionary<int, Track> tracks = new Dictionary<int, Track>();

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			Track track = GetTrack(trackIndex);
			track.queue.Clear();
			TrackEntry old = track.current;
			TrackEntry entry = new TrackEntry(loop, 0f);
			track.current = entry;
			if (old != null)
				old.Finish();
			return entry;
		}

		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			Track track = GetTrack(trackIndex);
			TrackEntry entry = new TrackEntry(loop, delay);
			if (track.current == null)
				track.current = entry;
			else
				track.queue.Enqueue(entry);
			return entry;
		}

		// Called by SkeletonAnimation each frame: a non-looping entry ends after length seconds, and
		// the next queued entry starts once the current one has played length plus its delay.
		internal void Update(float delta, float length)
		{
			foreach (Track track in new List<Track>(tracks.Values))
			{
				TrackEntry entry = track.current;
				if (entry == null)
					continue;
				entry.time += delta;
				if (!entry.loop && entry.time >= length)
					entry.Finish();
				if (track.current == entry && track.queue.Count > 0 && entry.time >= length + track.queue.Peek().delay)
				{
					track.current = track.queue.Dequeue();
					entry.Finish();
				}
			}
		}

		private Track GetTrack(int trackIndex)
		{
			Track track;
			if (!tracks.TryGetValue(trackIndex, out track))
			{
				track = new Track();
				tracks.Add(trackIndex, track);
			}
			return track;
		}
	}
}
