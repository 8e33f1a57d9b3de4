using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using EvriVia.Helpers;

namespace EvriVia.Graphics
{
    /// <summary>
    /// This class takes a texture that is larger than the window, and moves around it.
    /// It moves around the area in a random direction, kind of like those screensavers
    /// where the image floats around.
    /// As an extra, the texture can be allowed to have its alpha changed.
    /// </summary>
    public class SlowScroller
    {
        #region Member Variables
        Vector2 vTextureSizeInGameWorldCoords;
        Vector2 vTextureSizeInGameWorldCoordsMinusScreenSize;
        Vector2 vTextureCenterGameWorldCoords;
        Vector2 vDir;

        Texture2D background;

        float fScrollSpeed;
        #endregion
        #region Constructor/Destructor
        public SlowScroller(Texture2D background, float fScale, float fScrollSpeed) : this(background, fScale, fScrollSpeed, false)
        {
        }

        #region RESTRICTED MEMBER VARIABLES
        float alpha = 1f;
        Color color = Color.White;

        public SlowScroller(Texture2D background, float fScale, float fScrollSpeed, bool bZeroAlpha)
        {
            // fScale must exceed 1 so the texture is larger than the screen and has room to drift.
            AppServices.Logger.Assert(fScale > 1f);
            AppServices.Logger.Assert(background != null);

            this.background = background;
            this.fScrollSpeed = fScrollSpeed;

            alpha = bZeroAlpha ? 0f : 1f;

            //Dertermine min window texture that is also an unstretch of the texture
            Vector2 vScreenSizeUnsize = VirtualScreen.Screen.Area.Size;

            //Determine how the texture size differs as a scale
            float fScreenAspectRatio = vScreenSizeUnsize.X / vScreenSizeUnsize.Y;
            float fTexAspectRatio = (float)this.background.Bounds.Width / (float)this.background.Bounds.Height;

            // The texture is scaled so it covers the screen on both axes. Example: an 800x480
            // screen (1.67), a 1.5 texture aspect and scale 1.2 give 960x640.
            if (fScreenAspectRatio > fTexAspectRatio) //if screen is wider, use its width to determine the 
                                                      //width of the scaled texture
            {
                //width is the most important part
                this.vTextureSizeInGameWorldCoords.X = vScreenSizeUnsize.X * fScale;
                this.vTextureSizeInGameWorldCoords.Y = this.vTextureSizeInGameWorldCoords.X / fTexAspectRatio;
            }
            else
            {
                this.vTextureSizeInGameWorldCoords.Y = vScreenSizeUnsize.Y * fScale;
                this.vTextureSizeInGameWorldCoords.X = this.vTextureSizeInGameWorldCoords.Y * fTexAspectRatio;
            }

            // This holds the full texture size minus the full screen size, which is the range the
            // offset may take while the screen stays covered. The offset starts in the middle. In
            // the example above, the range is 160x160 and the start is (80,80).
            this.vTextureSizeInGameWorldCoordsMinusScreenSize = this.vTextureSizeInGameWorldCoords - vScreenSizeUnsize;

            //The farthest we can move the texture from the Upper Left corner is 
            //vTextureSizeInGameWorldCoordsMinusScreenSize pixels.

            vTextureCenterGameWorldCoords = this.vTextureSizeInGameWorldCoordsMinusScreenSize / 2f;

            DetermineRandomDir();
        }
        #endregion
        #endregion
        #region Private Methods
        bool IsTexWithinMaxBounds()
        {
            FloatRect fr = new FloatRect(Vector2.Zero, vTextureSizeInGameWorldCoordsMinusScreenSize);
            return fr.Contains(vTextureCenterGameWorldCoords);
        }
        /// <summary>
        /// Inside the range, any direction is allowed. Outside it, the component for the first
        /// out-of-range axis found (X before Y) is flipped to point back inward. The direction is
        /// normalized, so fScrollSpeed is in units per second.
        /// </summary>
        void DetermineRandomDir()
        {
            // the giant texture will jump from the range [0, vTextureSizeInGameWorldCoordsMinusScreenSize].
            if (IsTexWithinMaxBounds())
            {
                //random dir pointing anywhere
                vDir = HELPMATHXNA.GetRandomNormalizedVector2Signed();
            }
            else if (vTextureCenterGameWorldCoords.X < 0f)
            {
                vDir = HELPMATHXNA.GetRandomNormalizedVector2Signed();
                if (vDir.X < 0f)
                    vDir.X *= -1f;
            }
            else if (vTextureCenterGameWorldCoords.X > vTextureSizeInGameWorldCoordsMinusScreenSize.X)
            {
                vDir = HELPMATHXNA.GetRandomNormalizedVector2Signed();
                if (vDir.X > 0f)
                    vDir.X *= -1f;
            }
            else if (vTextureCenterGameWorldCoords.Y < 0f)
            {
                vDir = HELPMATHXNA.GetRandomNormalizedVector2Signed();
                if (vDir.Y < 0f)
                    vDir.Y *= -1f;
            }
            else if (vTextureCenterGameWorldCoords.Y > vTextureSizeInGameWorldCoordsMinusScreenSize.Y)
            {
                vDir = HELPMATHXNA.GetRandomNormalizedVector2Signed();
                if (vDir.Y > 0f)
                    vDir.Y *= -1f;
            }
        }
        #endregion
        #region Public Methods
        #region Properties
        public float Alpha
        {
            get
            {
                return alpha;
            }
            set
            {
                alpha = value;
            }
        }

        public Color Color
        {
            get
            {
                return color;
            }
            set
            {
                color = value;
            }
        }
        #endregion
        public void Update(TimeSpan tsElapsed)
        {
            // A step may overshoot the range by one frame's movement. The new direction then
            // brings the offset back.
            vTextureCenterGameWorldCoords += vDir * (float)tsElapsed.TotalSeconds * fScrollSpeed;
            if (!IsTexWithinMaxBounds())
            {
                DetermineRandomDir();
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            Color c = HELPXNA.ApplyAlphaToColor(color, alpha);
            Vector2 UL;
            // The texture is drawn up and left of the screen corner by the offset. An offset of 0
            // shows the texture's upper-left corner, and the maximum offset shows its lower-right.
            UL = -vTextureCenterGameWorldCoords;
            UL += VirtualScreen.Screen.Area.UpperLeft;
            HELPSPRITE.DrawSprite(spriteBatch, background, UL, vTextureSizeInGameWorldCoords, 0f, SpriteEffects.None, c);

        }
        #endregion
    }
}
