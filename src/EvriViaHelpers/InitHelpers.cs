/*
 * Installs the given logger as LoggingHub.Logger for later logging.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using EvriVia.PureHelpers;

namespace EvriVia.Helpers
{
	public static class InitHelpers
	{
		public static void SetLogging(ILogging log)
		{
			LoggingHub.Logger = log;
		}

		
	}
}
