/*
 * Static helpers that draw textures through a SpriteBatch using logical coordinates, converting
 * positions and sizes to screen pixels with AppServices.CurrentScreen before calling
 * SpriteBatch.Draw. The W and H families fit a sprite to a logical width or height with one
 * uniform scale and center it on a location. DrawSprite stretches to an explicit logical size from
 * an upper-left corner, DrawSpriteCenter stretches around a center, and DrawSpriteCenterOrigin
 * takes its pivot from the caller. Each overload without a layer depth forwards 0f. The
 * full-screen pair share FullScreenCalculations, so the drawn image and the returned rectangle
 * cover the same centered logical area.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using EvriVia.Helpers;

namespace EvriVia.Graphics
{
    public static class HELPSPRITE
    {
        static float s_fDefaultLayerDepth = 0f;

        /// <summary>
        /// Starts at 0f, the same value DefaultDefaultLayerDepth always returns.
        /// </summary>
        public static float DefaultLayerDepth
        {
            get { return s_fDefaultLayerDepth; }
            set { s_fDefaultLayerDepth = value; }
        }

        public static float DefaultDefaultLayerDepth
        {
            get { return 0f; }
        }

        static HELPSPRITE()
        {
        }

        #region Drawing Sprites

        #region DrawSpriteWidth

        public static void DrawSpriteW(SpriteBatch spriteBatch, Texture2D tex,
            float fLogicalSpriteWidth, Vector2 vLogicalLocation, float fAngle, SpriteEffects Effects,
            Color Color)
        {
            DrawSpriteW(spriteBatch, tex, fLogicalSpriteWidth, vLogicalLocation, fAngle,
                Effects, Color, 0f);
        }

        /// <summary>
        /// Centers the texture on vLogicalLocation: the origin is half the texture size in texels,
        /// so it is also the rotation pivot. One scale factor comes from the width alone, which
        /// keeps the aspect ratio. Example: a 200x100 texture whose logical width maps to 100
        /// pixels gets scale 0.5 and is drawn 100x50.
        /// </summary>
        public static void DrawSpriteW(SpriteBatch spriteBatch, Texture2D tex,
            float fLogicalSpriteWidth, Vector2 vLogicalLocation, float fAngle, SpriteEffects Effects,
            Color Color, float fLayerDepth)
        {
            Vector2 vOrigin = new Vector2(tex.Width, tex.Height) / 2f;

            Vector2 vScreenLocation = AppServices.CurrentScreen.LogicalToScreenPos
                (vLogicalLocation);

            float fScaleToScre = AppServices.CurrentScreen.LogicalToScreenSizeX
                            (fLogicalSpriteWidth) / tex.Width;

            spriteBatch.Draw(tex, vScreenLocation, null, Color, fAngle, vOrigin,
                fScaleToScre, Effects, fLayerDepth);
        }

        public static void DrawSpriteW(SpriteBatch spriteBatch, Texture2D tex,
            Rectangle? rectFrom, float fLogicalSpriteWidth, Vector2 vLogicalLocation, float fAngle,
            SpriteEffects Effects, Color Color)
        {
            DrawSpriteW(spriteBatch, tex, rectFrom, fLogicalSpriteWidth, vLogicalLocation,
                fAngle, Effects, Color, 0f);
        }

        /// <summary>
        /// Same as the whole-texture version but measured on the source rectangle. rectFrom must
        /// have a value, because reading Value on an empty nullable throws
        /// InvalidOperationException.
        /// </summary>
        public static void DrawSpriteW(SpriteBatch spriteBatch, Texture2D tex,
            Rectangle? rectFrom, float fLogicalSpriteWidth, Vector2 vLogicalLocation, float fAngle,
            SpriteEffects Effects, Color Color, float fLayerDepth)
        {
            Vector2 vOrigin = new Vector2(rectFrom.Value.Width, rectFrom.Value.Height) / 2f;

            Vector2 vScreenLocation = AppServices.CurrentScreen.LogicalToScreenPos
                (vLogicalLocation);

            float fScaleToScre = AppServices.CurrentScreen.LogicalToScreenSizeX
                            (fLogicalSpriteWidth) / rectFrom.Value.Width;

            spriteBatch.Draw(tex, vScreenLocation, rectFrom, Color, fAngle, vOrigin,
                fScaleToScre, Effects, fLayerDepth);
        }

        #endregion

        #region DrawSpriteHeight

        public static void DrawSpriteH(SpriteBatch spriteBatch, Texture2D tex,
            float fLogicalSpriteHeight, Vector2 vLogicalLocation, float fAngle, SpriteEffects Effects,
            Color Color)
        {
            DrawSpriteH(spriteBatch, tex, fLogicalSpriteHeight, vLogicalLocation, fAngle,
                Effects, Color, 0f);
        }

        /// <summary>
        /// Mirror of DrawSpriteW with the scale taken from height: logical height in pixels over
        /// texture height, so the width follows from the aspect ratio.
        /// </summary>
        public static void DrawSpriteH(SpriteBatch spriteBatch, Texture2D tex,
            float fLogicalSpriteHeight, Vector2 vLogicalLocation, float fAngle, SpriteEffects Effects,
            Color Color, float fLayerDepth)
        {
            Vector2 vOrigin = new Vector2(tex.Width, tex.Height) / 2f;

            Vector2 vScreenLocation = AppServices.CurrentScreen.LogicalToScreenPos
                (vLogicalLocation);

            float fScaleToScre = AppServices.CurrentScreen.LogicalToScreenSizeY
                            (fLogicalSpriteHeight) / tex.Height;

            spriteBatch.Draw(tex, vScreenLocation, null, Color, fAngle, vOrigin,
                fScaleToScre, Effects, fLayerDepth);
        }

        public static void DrawSpriteH(SpriteBatch spriteBatch, Texture2D tex,
            Rectangle? rectFrom, float fLogicalSpriteHeight, Vector2 vLogicalLocation, float fAngle,
            SpriteEffects Effects, Color Color)
        {
            DrawSpriteH(spriteBatch, tex, rectFrom, fLogicalSpriteHeight, vLogicalLocation,
                fAngle, Effects, Color, 0f);
        }

        /// <summary>
        /// Source-rectangle variant of the height fit; as with DrawSpriteW, rectFrom must be
        /// non-null and the origin is the rectangle's center in texels.
        /// </summary>
        public static void DrawSpriteH(SpriteBatch spriteBatch, Texture2D tex,
            Rectangle? rectFrom, float fLogicalSpriteHeight, Vector2 vLogicalLocation, float fAngle,
            SpriteEffects Effects, Color Color, float fLayerDepth)
        {
            Vector2 vOrigin = new Vector2(rectFrom.Value.Width, rectFrom.Value.Height) / 2f;

            Vector2 vScreenLocation = AppServices.CurrentScreen.LogicalToScreenPos
                (vLogicalLocation);

            float fScaleToScre = AppServices.CurrentScreen.LogicalToScreenSizeY
                            (fLogicalSpriteHeight) / rectFrom.Value.Height;

            spriteBatch.Draw(tex, vScreenLocation, rectFrom, Color, fAngle, vOrigin,
                fScaleToScre, Effects, fLayerDepth);
        }


        #endregion

        #region DrawSprite

        public static void DrawSprite(SpriteBatch spriteBatch, Texture2D tex,
            Vector2 vUpperLeft, Vector2 vSize, float fAngle, SpriteEffects Effects,
            Color Color)
        {
            DrawSprite(spriteBatch, tex, vUpperLeft, vSize, fAngle,
                Effects, Color, 0f);
        }

        /// <summary>
        /// Each axis is scaled separately, so the texture's aspect ratio is not kept. A zero origin
        /// pins the upper-left corner to vUpperLeft and makes it the rotation pivot.
        /// </summary>
        public static void DrawSprite(SpriteBatch spriteBatch, Texture2D tex,
            Vector2 vUpperLeft, Vector2 vSize, float fAngle, SpriteEffects Effects,
            Color Color, float fLayerDepth)
        {
            Vector2 vScreenLocation = AppServices.CurrentScreen.LogicalToScreenPos(vUpperLeft);



            // Per-axis scale: logical size in pixels divided by texel size. Example: a 64x32
            // texture drawn at a size that maps to 128x128 pixels gets scale (2, 4).
            Vector2 vScale = AppServices.CurrentScreen.LogicalToScreenSize
                (vSize) / new Vector2(tex.Width, tex.Height);

            spriteBatch.Draw(tex, vScreenLocation, null, Color, fAngle, Vector2.Zero,
                vScale, Effects, fLayerDepth);
        }

        #endregion

        #region DrawSpriteRect

        public static void DrawSprite(SpriteBatch spriteBatch, Texture2D tex, 
            Rectangle? rectFrom, Vector2 vUpperLeft,
            Vector2 vSize, float fAngle, SpriteEffects Effects,
            Color Color)
        {
            DrawSprite(spriteBatch, tex, rectFrom, vUpperLeft, vSize, fAngle,
                Effects, Color, 0f);
        }

        /// <summary>
        /// Rectangle version of the stretched draw: the scale divides by the source rectangle's
        /// size rather than the texture's, so only that region fills vSize. rectFrom must have a
        /// value.
        /// </summary>
        public static void DrawSprite(SpriteBatch spriteBatch, Texture2D tex, 
            Rectangle? rectFrom, Vector2 vUpperLeft,
            Vector2 vSize, float fAngle, SpriteEffects Effects,
            Color Color, float fLayerDepth)
        {
            Vector2 vScreenLocation = AppServices.CurrentScreen.LogicalToScreenPos(vUpperLeft);



            Vector2 vScale = AppServices.CurrentScreen.LogicalToScreenSize
                (vSize) / new Vector2(rectFrom.Value.Width, rectFrom.Value.Height);

            spriteBatch.Draw(tex, vScreenLocation, rectFrom, Color, fAngle, Vector2.Zero,
                vScale, Effects, fLayerDepth);
        }

        #endregion

        #region DrawFloatRect

        public static void DrawSprite(SpriteBatch spriteBatch, Texture2D tex,
            FloatRect floatRect, float fAngle, SpriteEffects Effects, Color Color
            )
        {
            DrawSprite(spriteBatch, tex, floatRect, fAngle, Effects, Color, 0f);
        }

        public static void DrawSprite(SpriteBatch spriteBatch, Texture2D tex,
            FloatRect floatRect, float fAngle, SpriteEffects Effects, Color Color, float fLayerDepth
            )
        {
            // The FloatRect supplies the upper-left corner and the size, so the texture is
            // stretched to fill it exactly.
            DrawSprite(spriteBatch, tex, floatRect.UpperLeft, floatRect.Size, fAngle, Effects, Color, fLayerDepth);
        }

        #endregion

        #region DrawCenterSprite

        public static void DrawSpriteCenter(SpriteBatch spriteBatch, Texture2D tex, Vector2 vCenter,
            Vector2 vSize, float fAngle, SpriteEffects Effects, Color Color)
        {
            DrawSpriteCenter(spriteBatch, tex, vCenter, vSize, fAngle, Effects, Color, 0f);
        }

        /// <summary>
        /// Unlike DrawSprite, the origin here is the texture center, so vCenter is where the middle
        /// lands and the point the sprite rotates about; each axis is scaled separately to reach
        /// vSize.
        /// </summary>
        public static void DrawSpriteCenter(SpriteBatch spriteBatch, Texture2D tex, Vector2 vCenter,
            Vector2 vSize, float fAngle, SpriteEffects Effects, Color Color, float fLayerDepth)
        {
            Vector2 vOrigin = new Vector2(tex.Width, tex.Height) / 2f;

            Vector2 vScreenLocation = AppServices.CurrentScreen.LogicalToScreenPos
                (vCenter);

            Vector2 vScale = AppServices.CurrentScreen.LogicalToScreenSize
                (vSize) / new Vector2(tex.Width, tex.Height);

            spriteBatch.Draw(tex, vScreenLocation, null, Color, fAngle, vOrigin,
                vScale,
                Effects, fLayerDepth);
        }

        public static void DrawSpriteCenter(SpriteBatch spriteBatch, Texture2D tex, Rectangle? rectFrom,
            Vector2 vCenter, Vector2 vSize, float fAngle, SpriteEffects Effects, Color Color)
        {
            DrawSpriteCenter(spriteBatch, tex, rectFrom, vCenter, vSize, fAngle, Effects, Color, 0f);
        }

        /// <summary>
        /// The only source-rectangle overload here that accepts null. Without a rectangle it
        /// measures the whole texture, and otherwise it measures the rectangle; for example, a
        /// 64x32 rectangle gets origin (32, 16). SpriteBatch.Draw receives rectFrom unchanged, and
        /// null there draws the whole texture.
        /// </summary>
        public static void DrawSpriteCenter(SpriteBatch spriteBatch, Texture2D tex, 
            Rectangle? rectFrom,
            Vector2 vCenter, Vector2 vSize, float fAngle, SpriteEffects Effects, Color Color, float fLayerDepth)
        {
            Vector2 vScreenLocation = AppServices.CurrentScreen.LogicalToScreenPos
                (vCenter);
            Vector2 vOrigin;
            Vector2 vScale;
            if (!rectFrom.HasValue)
            {
                vOrigin = new Vector2(tex.Width, tex.Height) / 2f;

                vScale = AppServices.CurrentScreen.LogicalToScreenSize
                        (vSize) / new Vector2(tex.Width, tex.Height);
            }
            else
            {
                vOrigin = new Vector2(rectFrom.Value.Width / 2f,
                    rectFrom.Value.Height / 2f);
                vScale = AppServices.CurrentScreen.LogicalToScreenSize
                        (vSize) / new Vector2(rectFrom.Value.Width, rectFrom.Value.Height);
            }

            spriteBatch.Draw(tex, vScreenLocation, rectFrom, Color, fAngle, vOrigin,
                vScale,
                Effects, fLayerDepth);
        }

        #endregion

        public static void DrawSpriteCenterOrigin
            (SpriteBatch spriteBatch, Texture2D tex, Rectangle? rectFrom, Vector2 vCenter,
            Vector2 vSize, float fAngle, Vector2 vOrigin, SpriteEffects Effects, Color Color)
        {
            DrawSpriteCenterOrigin(spriteBatch, tex, rectFrom, vCenter, vSize, fAngle,
                vOrigin, Effects, Color, 0f);
        }

        /// <summary>
        /// vOrigin is in source-rectangle texels; it is the point placed at vCenter and the
        /// rotation pivot, so passing half the rectangle size reproduces DrawSpriteCenter. rectFrom
        /// must have a value, since the scale divides by its size.
        /// </summary>
        public static void DrawSpriteCenterOrigin
            (SpriteBatch spriteBatch, Texture2D tex, Rectangle? rectFrom,
            Vector2 vCenter,
            Vector2 vSize, float fAngle, Vector2 vOrigin, SpriteEffects Effects, Color Color,
            float fLayerDepth)
        {
            Vector2 vScreenLocation = AppServices.CurrentScreen.LogicalToScreenPos
                (vCenter);

            Vector2 vScale = AppServices.CurrentScreen.LogicalToScreenSize
                    (vSize) / new Vector2(rectFrom.Value.Width, rectFrom.Value.Height);

            spriteBatch.Draw(tex, vScreenLocation, rectFrom, Color, fAngle, vOrigin,
                vScale,
                Effects, fLayerDepth);
        }

        #region Region fullscreen

        /// <summary>
        /// fImageAspectRatio receives the image's own width/height. The whole image fits inside
        /// the logical screen: an image relatively taller than the screen takes the full height,
        /// any other the full width, and the remaining side is shorter. Example: a 1024x1024 image
        /// on a screen with ratio 0.6 and logical dims 480x800 is not taller, so it becomes
        /// 480x480.
        /// </summary>
        static private void FullScreenCalculations(Texture2D tex,
            out float fHeightLogical, out float fWidthLogical, out float fImageAspectRatio, out bool bImageTaller)
        {
            // Both operands are cast to float; integer division would turn a 1024x768 texture's
            // ratio of about 1.33 into 1.
            fImageAspectRatio = (float)tex.Width / (float)tex.Height;

            bImageTaller = fImageAspectRatio < AppServices.CurrentScreen.ScreenAspectRatio;

            if (bImageTaller)
            {
                fHeightLogical = AppServices.CurrentScreen.LogicalScreenDims.Y;
                fWidthLogical = fHeightLogical * fImageAspectRatio;
            }
            else
            {
                fWidthLogical = AppServices.CurrentScreen.LogicalScreenDims.X;
                fHeightLogical = fWidthLogical / fImageAspectRatio;
            }
        }

        /// <summary>
        /// Builds the fitted image's area as a logical rectangle centered on the origin, then
        /// converts it to screen space and to an integer Rectangle. With the 480x480 example above,
        /// the logical rectangle is (-240, -240, 480, 480).
        /// </summary>
        static public Rectangle GetFullScreenScissorRect(Texture2D tex)
        {
            float fWidthLogical, fHeightLogical, fImageAspectRatio;
            bool bImageTaller;
            // Height comes before width in this argument list, matching the order of
            // FullScreenCalculations' parameters.
            FullScreenCalculations(tex, out fHeightLogical, out fWidthLogical, out fImageAspectRatio,
                out bImageTaller);

            FloatRect floatRect = new FloatRect(-fWidthLogical / 2f, -fHeightLogical / 2f,
                        fWidthLogical, fHeightLogical);

            FloatRect floatRectScreen = AppServices.CurrentScreen.LogicalToScreenRect(floatRect);

            Rectangle rectFull = floatRectScreen.ToRectangle();

            return rectFull;
        }


        static public void DrawSpriteFullScreen(SpriteBatch spriteBatch, Texture2D tex, Color color)
        {
            DrawSpriteFullScreen(spriteBatch, tex, color, 0f);
        }

        /// <summary>
        /// Draws at logical Vector2.Zero, and the W and H helpers center the texture on their
        /// location, so the image is centered on the logical origin and covers the area
        /// GetFullScreenScissorRect returns. Fitting by the side that fills the screen lets the
        /// other side follow from the aspect ratio.
        /// </summary>
        static public void DrawSpriteFullScreen(SpriteBatch spriteBatch, Texture2D tex, Color color, float fLayerDepth)
        {
            float fWidthLogical, fHeightLogical, fImageAspectRatio;
            bool bImageTaller;
            FullScreenCalculations(tex, out fHeightLogical, out fWidthLogical, out fImageAspectRatio,
                out bImageTaller);

            if (bImageTaller)
            {
                DrawSpriteH(spriteBatch, tex, fHeightLogical, Vector2.Zero, 0,
                    Microsoft.Xna.Framework.Graphics.SpriteEffects.None,
                    color, fLayerDepth);
            }
            else
            {
                DrawSpriteW(spriteBatch, tex, fWidthLogical, Vector2.Zero, 0,
                    Microsoft.Xna.Framework.Graphics.SpriteEffects.None,
                    color,
                    fLayerDepth);
            }
        }

        #endregion
        #endregion
    }

}
