/*
 * Base for objects that move and can be drawn: both Draw overloads are empty for subclasses to
 * override, and Update only passes through to MovingObject.
 */
namespace EvriVia.Graphics
{
    using Microsoft.Xna.Framework.Graphics;
    using System;

    public class DrawableObject : MovingObject
    {
        public DrawableObject()
        {
        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
        }

        public virtual void Draw(SpriteBatch spriteBatch, float fAlpha)
        {
        }

        public override void Update(TimeSpan tsElapsed)
        {
            base.Update(tsElapsed);
        }
    }
}
