// Stand-in for System.Threading.Thread.SetProcessorAffinity (Xbox 360 .NET Compact Framework only):
// binding a thread to a hardware thread of the console. Here the system schedules threads, so
// the call does nothing.
namespace System.Threading
{
	public static class ThreadExtensions
	{
		public static void SetProcessorAffinity(this Thread thread, params int[] processors)
		{
		}
	}
}
