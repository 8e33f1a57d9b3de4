/*
 * Stopwatch based on UTC clock time that leaves paused intervals out of the elapsed time.
 */
using System;

namespace EvriVia.PureHelpers
{
	public class Timer
	{
		#region STUFF
		DateTime timeStart;
		DateTime timePaused;

		TimeSpan timePausedTotalElapsed;
		bool bPaused;

		public Timer()
		{
			Start();
		}

		/// <summary>
		/// Restarting also clears the accumulated pause time and any pause in progress.
		/// </summary>
		public void Start()
		{
			timeStart = DateTime.UtcNow;
			timePausedTotalElapsed = TimeSpan.Zero;
			bPaused = false;
		}


		public void Pause()
		{
			if ( bPaused == false )
			{
				timePaused = DateTime.UtcNow;
				bPaused = true;
			}
		}

		public void Unpause()
		{
			if ( bPaused == true )
			{
				timePausedTotalElapsed += DateTime.UtcNow - timePaused;
				bPaused = false;
			}
		}

		public TimeSpan GetElapsed()
		{
			DateTime now = DateTime.UtcNow;

			TimeSpan ret = now - timeStart - timePausedTotalElapsed;
			// While paused, the current pause is also subtracted, so the reading stays fixed. For
			// example, started at 0 s, paused at 5 s and read at 8 s gives 8 − 0 − 3 = 5 s.
			if ( bPaused == true )
				ret -= now - timePaused;

			return ret;
		}

		public int GetElapsedMS()
		{
			return (int)GetElapsed().TotalMilliseconds;
		}

		public override string ToString()
		{
			return GetElapsed().ToString();
		}
		#endregion
	}
}
