/*
 * Runs a callback repeatedly on its own thread at a target frequency and passes it the time since
 * the previous call. The constructor starts the thread immediately. Each pass times the callback
 * with a Timer and sleeps for the rest of the period. To stop it, call SetExitFlag, then
 * WaitForExit or poll HasExitted.
 */
using System;
using System.Threading;

namespace EvriVia.PureHelpers
{
	public class ThreadedTimer
	{
		public delegate void ThreadedTimerCallbackDelegate(System.TimeSpan tsElapsed);

		ThreadedTimerCallbackDelegate m_callback;

		readonly float m_theoreticalCallbackFrequency;

		TimeSpan m_targetCallbackTimespan;

		Timer	m_timer;

		IThreadW	m_thread;

		bool	m_bExit;

		bool	m_bExited;

		public ThreadedTimer(float fCallbackFrequency, ThreadedTimerCallbackDelegate callback, string szThreadName)
		{
			m_theoreticalCallbackFrequency = fCallbackFrequency;
			m_callback = callback;

			m_bExit = false;

			m_bExited = false;

			// The period in ticks comes from the frequency, so 50 calls per second gives
			// 10,000,000 / 50 = 200,000 ticks, which is 20 ms.
			m_targetCallbackTimespan = new TimeSpan((long)(TimeSpan.TicksPerSecond / fCallbackFrequency));

			m_timer = new Timer();
			m_timer.Start();

			m_thread = ThreadWrapped.CreateThread(threadCallback);

			if (!HELPGENERIC.IsEmptyOrNull(szThreadName))
				m_thread.Name = "ThreadedTimer_" + szThreadName;

			m_thread.Start();
		}

		private static TimeSpan SMALLEST_THREAD_SLEEP_INTERVAL = new TimeSpan(0, 0, 0, 0, 1);
		
		void threadCallback()
		{
			while ( !m_bExit )
			{
				TimeSpan tsElapsed = m_timer.GetElapsed();

				// The timer restarts right after it is read, so the next elapsed value covers both
				// this callback and the sleep, and no time is lost between periods.
				m_timer.Start();
				
				m_callback(tsElapsed);

				TimeSpan tsSleepTime = m_targetCallbackTimespan - m_timer.GetElapsed();

				// A callback that overruns the period gives a negative sleep time, which is raised
				// to 1 ms.
				if ( tsSleepTime < SMALLEST_THREAD_SLEEP_INTERVAL )
					tsSleepTime = SMALLEST_THREAD_SLEEP_INTERVAL;

				ThreadWrapped.Sleep(tsSleepTime);
			}

			m_bExited = true;
			
		}



		public bool HasExitted()
		{
			return m_bExited;
		}

		public void SetExitFlag()
		{
			m_bExit = true;
		}


		public void WaitForExit(int iSleep, int iTimeoutMS)
		{
			EvriVia.PureHelpers.Timer timer = new EvriVia.PureHelpers.Timer();
			while ( m_bExited == false)
			{
				ThreadWrapped.Sleep(iSleep);
				if ( timer.GetElapsedMS() > iTimeoutMS )
					break;
			}

			// The fields are cleared only once the thread has finished; after a timeout the thread
			// still uses them.
			if ( m_bExited == false )
				return;

			m_callback = null;
			m_timer = null;
			m_thread = null;
		}

	}
}
