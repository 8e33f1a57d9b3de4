/*
 * Keeps a list of MovingSprite objects, updates and draws them together, and drops each one once
 * its status reports Ended. Add wraps a descriptor, position, velocity and screen size into a new
 * MovingSprite. Update and Draw iterate the list in insertion order.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using EvriVia.Helpers;

namespace EvriVia.Graphics
{
    #region Global Animations which help not code each animation's duration.

    public class SpriteAnimationManager
    {
        #region Member Variables
        List<MovingSprite> entities;
        #endregion
        #region Constructor/Destructor
        public SpriteAnimationManager()
        {
            entities = new List<MovingSprite>();
        }
        #endregion
        #region Methods
        /// <summary>
        /// Adds a moving sprite with the given position and velocity to the list
        /// </summary>
        /// <param name="asd"></param>
        /// <param name="vPosition"></param>
        /// <param name="vVelocity"></param>
        /// <param name="vScreenSize"></param>
        public void Add(AnimatableSpriteDescriptor asd, Vector2 vPosition, Vector2 vVelocity, Vector2 vScreenSize)
        {
            MovingSprite ms = new MovingSprite(asd, vPosition, vVelocity, vScreenSize, false);
            entities.Add(ms);
        }
        bool HasFinished(MovingSprite ms)
        {
            return ms.Status == SpriteAnimationStatus.Ended;
        }
        public void Update(TimeSpan tsElapsed)
        {
            foreach (MovingSprite ms in entities)
            {
                ms.Update(tsElapsed);
            }

            // Removal happens in a second pass, because removing from a List inside foreach throws
            // InvalidOperationException. The index only advances when nothing was removed, so
            // consecutive ended sprites are all caught.
            for (int i = 0; i < entities.Count; )
            {
                if (entities[i].Status == SpriteAnimationStatus.Ended)
                    entities.RemoveAt(i);
                else
                    ++i;
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            foreach (MovingSprite ms in entities)
            {
                ms.Draw(spriteBatch);
            }
        }

        #endregion
    }
    #endregion
}
