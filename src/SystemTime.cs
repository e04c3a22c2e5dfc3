/*
 * Gives wall-clock seconds from DateTime ticks, each tick being 100 ns, and the seconds elapsed
 * since this class was first initialized.
 */
using System;
using UnityEngine;

public static class SystemTime
{
	static double _timeAtLaunch = time;
	public static double time
	{
		get {
			long ticks = DateTime.Now.Ticks;
			double seconds = ticks * 0.0000001;
			return seconds;
		}
	}

	public static double timeSinceLaunch
	{
		get { return time-_timeAtLaunch; }
	}
}
