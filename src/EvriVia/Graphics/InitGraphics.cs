/*
 * Stores the logger and graphics device given at start-up in the static AppServices properties.
 */
using EvriVia.PureHelpers;
using Microsoft.Xna.Framework.Graphics;

namespace EvriVia.Graphics
{
    public static class InitGraphics
    {
        public static void SetLogging(ILogging log) { AppServices.Logger = log; }
        public static void SetGraphicsDevice(GraphicsDevice graphicsDevice) { AppServices.Device = graphicsDevice; }
    }
}
