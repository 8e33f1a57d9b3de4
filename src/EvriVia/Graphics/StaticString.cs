/*
 * A game component that draws one fixed string with its upper left corner at a stored position
 * each frame. It creates its own SpriteBatch in LoadContent, so Draw relies on the component
 * having been initialised by the game first. The text can be replaced at any time through String.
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
    public class StaticString : DrawableGameComponent
    {
        SpriteBatch spriteBatch;
        Vector2 vPosition;
        float fTextHeight;
        string szString;

        public StaticString(Game game, string szString, Vector2 vPosition, float fTextHeight)
            : base(game)
        {
            this.vPosition = vPosition;
            this.fTextHeight = fTextHeight;
            this.szString = szString;
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            var UL = this.vPosition;
            // Always draws in white with the Miramonte_Bold font. The stored position is passed
            // with left and top alignment, so it acts as the text's upper-left corner.
            CTextManager.textManager.DrawString(spriteBatch,
                                                eFonts.Miramonte_Bold,
                                                szString,
                                                UL,
                                                Color.White,
                                                fTextHeight,
                                                eAlignHoriz.Left,
                                                eAlignVert.Top,
                                                true);
        }

        public string String
        {
            get { return szString; }
            set
            {
                szString = value;
            }
        }
    }
}
