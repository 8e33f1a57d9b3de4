namespace EvriVia.PureHelpers
{
	public static class InitPureHelpers
	{
		public static void SetLogging(ILogging log)
		{
			// Stores the process-wide logger; call this before code that logs through LogContext.Logger.
			LogContext.Logger = log;
		}
	}
}
