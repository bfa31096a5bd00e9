/*
 * Immutable pair of a next time and a pause time, set only by its constructor.
 */
using System;

namespace PeldeNor.AnimationCore.AnimationTimer
{
	public struct TimeInfo
	{
		public readonly TimeSpan NextTime;
		public readonly TimeSpan PauseTime;

		
		public TimeInfo(TimeSpan next, TimeSpan pause)
		{
			NextTime = next;
			PauseTime = pause;
		}
	}
}
