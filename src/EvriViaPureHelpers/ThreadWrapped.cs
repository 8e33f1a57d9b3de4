/*
 * Static helpers that create an IThreadW around a delegate, with or without a state object, and
 * put the calling thread to sleep.
 */
using System;
using System.Threading;

namespace EvriVia.PureHelpers
{
	public class ThreadWrapped
	{

		#region STUFF
		public ThreadWrapped()
		{
		}

		public static IThreadW CreateThread(System.Action<object> action, object state)
		{
			return new ThreadWrapper(action, state);
		}
		public static IThreadW CreateThread(System.Action action)
		{
			return new ThreadWrapper(action);
		}

		public static void Sleep(int iMS)
		{
			Thread.Sleep(iMS);
		}

		public static void Sleep(TimeSpan ts)
		{
			Thread.Sleep(ts);
		}
		#endregion

	}
}
