// Plain stand-in for the Spine runtime's track entry: one blank animation on a track and its End event.
using System;

namespace Spine
{
	public class TrackEntry
	{
		public event Action<TrackEntry> End;

		internal readonly bool loop;
		internal readonly float delay;
		internal float time;
		private bool ended;

		internal TrackEntry(bool loop, float delay)
		{
			this.loop = loop;
			this.delay = delay;
		}

		// End fires once: when a non-looping animation has played or when the entry is replaced.
		internal void Finish()
		{
			if (ended)
				return;
			ended = true;
			if (End != null)
				End(this);
		}
	}
}
