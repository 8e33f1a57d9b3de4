/*
 * Builds the back buffer size and aspect ratio used at startup. One variant uses the display's own
 * mode or a given size, one uses a fixed size, and one picks among three fixed sizes by whether
 * the display counts as widescreen.
 */
namespace EvriVia.Graphics
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public static class GetGraphicsStartupSettings
    {
        public static GraphicsStartupSettings GetForPhone(bool bUseNativeResolution, int iOptionalWidth, int iOptionalHeight)
        {
            GraphicsStartupSettings settings = new GraphicsStartupSettings();
            if (bUseNativeResolution)
            {
                settings.iPreferredBackBufferWidth = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width;
                settings.iPreferredBackBufferHeight = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height;
            }
            else
            {
                settings.iPreferredBackBufferWidth = iOptionalWidth;
                settings.iPreferredBackBufferHeight = iOptionalHeight;
            }
            // Float division, so a zero height gives infinity or NaN rather than throwing.
            settings.fTVAspectRatio = ((float) settings.iPreferredBackBufferWidth) / ((float) settings.iPreferredBackBufferHeight);
            return settings;
        }

        public static GraphicsStartupSettings GetForWin8Demo()
        {
            // 1.7786458 is 1366 divided by 768.
            GraphicsStartupSettings settings = new GraphicsStartupSettings {
                iPreferredBackBufferWidth = 1366,
                iPreferredBackBufferHeight = 768,
                fTVAspectRatio = 1.7786458f
            };
            return settings;
        }

        public static GraphicsStartupSettings GetForXboxAndWindows(bool bForceNonWideScreenDebugOnly)
        {
            bool bWideScreen;
            GraphicsAdapter defaultAdapter = GraphicsAdapter.DefaultAdapter;
            float fWideScreenMinAspectRatio = 1.5f;
            Point currentDisplayModeAsLogicalPoint = new Point(defaultAdapter.CurrentDisplayMode.Width, defaultAdapter.CurrentDisplayMode.Height);
            float fDisplayAspectRatio = ((float) currentDisplayModeAsLogicalPoint.X) / ((float) currentDisplayModeAsLogicalPoint.Y);
            // Example: 1680 by 1050 is 1.6, above 1.5, so widescreen; 1280 by 1024 is 1.25 and
            // counts only if the adapter itself reports widescreen.
            if (fDisplayAspectRatio > fWideScreenMinAspectRatio)
            {
                bWideScreen = true;
            }
            else
            {
                bWideScreen = false;
            }
            if (defaultAdapter.IsWideScreen)
            {
                bWideScreen = true;
            }
            // Checked last so it overrides both tests above.
            if (bForceNonWideScreenDebugOnly)
            {
                bWideScreen = false;
            }
            Point pt1920x1080 = new Point(1920, 1080);
            Point pt1280x720 = new Point(1280, 720);
            Point pt800x600 = new Point(800, 600);
            // A widescreen display 480 lines tall gets 1280 by 720, other widescreen displays get
            // 1920 by 1080, and the rest get 800 by 600.
            Point ptBackBuffer = bWideScreen ? ((currentDisplayModeAsLogicalPoint.Y == 480) ? pt1280x720 : pt1920x1080) : pt800x600;
            // The ratio follows the chosen buffer, 16:9 or 4:3, not the display's own ratio.
            GraphicsStartupSettings settings = new GraphicsStartupSettings {
                fTVAspectRatio = bWideScreen ? 1.7777778f : 1.3333334f,
                iPreferredBackBufferWidth = ptBackBuffer.X,
                iPreferredBackBufferHeight = ptBackBuffer.Y
            };
            return settings;
        }
    }
}
