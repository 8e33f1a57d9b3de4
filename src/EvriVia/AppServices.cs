/*
 * Holds process-wide static references to the logger, the graphics device and the active
 * VirtualScreen.
 */
using EvriVia.PureHelpers;
using Microsoft.Xna.Framework.Graphics;

internal static class AppServices
{
	public static ILogging Logger;
	public static GraphicsDevice Device;
	public static EvriVia.Graphics.VirtualScreen CurrentScreen;
}

namespace EvriVia.HGHelpers
{
}
