/*
 * Adapts a single fixed texture to IDrawFunctions by passing each draw call, with its arguments
 * unchanged, to the matching HELPSPRITE helper together with the stored texture. Callers can then
 * treat a still texture and other IDrawFunctions implementations the same way.
 */
using System;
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
    /// This class wraps a texture object and implements the IDrawFunctions interface.
    /// The IDrawFunctions takes different combinations of inputs for drawing a texture
    /// Since the texture is never updated, this class does nothing during the Update phase.
    /// </summary>
    public class TexBasic : IDrawFunctions
    {
        Texture2D texture;

        public TexBasic(Texture2D tex)
        {
            texture = tex;
        }
        /// <summary>
        /// Kept empty so that TexBasic satisfies the interface. A still texture has no time-based
        /// state to advance.
        /// </summary>
        public void Update(TimeSpan tsElasped)
        {
        }
        /// <summary>
        /// The caller supplies only a width. The helper with the W suffix receives that width and
        /// the centre-style position unchanged.
        /// </summary>
        public void DrawW(SpriteBatch spriteBatch,
                          float fWidth,
                          Vector2 vPos,
                          float fAngle,
                          SpriteEffects Effects,
                          Color Color)
        {
            HELPSPRITE.DrawSpriteW(spriteBatch,
                                   texture,
                                   fWidth,
                                   vPos,
                                   fAngle,
                                   Effects,
                                   Color);
        }
        /// <summary>
        /// The counterpart of DrawW, passing a height to the helper with the H suffix instead.
        /// </summary>
        public void DrawH(SpriteBatch spriteBatch,
                          float fHeight,
                          Vector2 vPos,
                          float fAngle,
                          SpriteEffects Effects,
                          Color Color)
        {
            HELPSPRITE.DrawSpriteH(spriteBatch,
                                   texture,
                                   fHeight,
                                   vPos,
                                   fAngle,
                                   Effects,
                                   Color);
        }
        /// <summary>
        /// Takes an explicit upper-left corner and size, so the caller controls both dimensions
        /// directly.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch,
                         Vector2 vUpperLeft,
                         Vector2 vSize,
                         float fAngle,
                         SpriteEffects Effects,
                         Color Color)
        {
            HELPSPRITE.DrawSprite(spriteBatch,
                                  texture,
                                  vUpperLeft,
                                  vSize,
                                  fAngle,
                                  Effects,
                                  Color);
        }
        /// <summary>
        /// The same as the overload above, but with the placement given as one FloatRect.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch,
                         FloatRect fr,
                         float fAngle,
                         SpriteEffects Effects,
                         Color Color)
        {
            HELPSPRITE.DrawSprite(spriteBatch,
                                  texture,
                                  fr,
                                  fAngle,
                                  Effects,
                                  Color);
        }
        /// <summary>
        /// Places the texture by its centre rather than its upper-left corner, with an explicit
        /// size.
        /// </summary>
        public void DrawCenter(SpriteBatch spriteBatch,
                               Vector2 vCenter,
                               Vector2 vSize,
                               float fAngle,
                               SpriteEffects Effects,
                               Color Color)
        {
            HELPSPRITE.DrawSpriteCenter(spriteBatch,
                                        texture,
                                        vCenter,
                                        vSize,
                                        fAngle,
                                        Effects,
                                        Color);
        }
    }
}
