// factory classes to create instances


namespace EvriVia.PureHelpers
{
	public static class LoggingFactory
	{
		public static ILogging CreateLogging()
		{
			return new LOGGING();
		}

		/// <summary>
		/// Returns one LOGGING object through both interfaces, so control calls affect the same
		/// instance that writes the log lines.
		/// </summary>
		public static void CreateLogging( out ILogging loggingInterface, out ILoggingControl loggingControlInterface)
		{
			var log = new LOGGING();
			loggingInterface = log;
			loggingControlInterface = log;
		}
	}
}
