/*
 * Plays an animation made from a descriptor at the object's position and size, on top of the
 * inherited motion. Update moves the object first and then advances the animation. Draw shows the
 * animation only while its status is Playing. Left, Right, Top and Bottom give the edges of the
 * box centred on the position.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using EvriVia.PureHelpers;
using EvriVia.Helpers;

namespace EvriVia.Graphics
{
    public class MovingSprite:DrawableObject
    {
        private AnimatableSprite m_AnimationSprite;

        public MovingSprite
        (
            AnimatableSpriteDescriptor asd,
            Vector2 vPosition,
            Vector2 vVelocity,
            Vector2 vSize,
            bool bLooping
        )
        {
            // The sprite is created and started here, so it plays from construction; the looping
            // flag goes straight to Play.
            m_AnimationSprite = asd.CreateAnimatableSprite();
            m_AnimationSprite.Play(bLooping);
            this.m_vPosition = vPosition;
            this.m_vVelocity = vVelocity;
            this.m_vSize = vSize;
        }

        public SpriteAnimationStatus Status
        {
            get
            {return m_AnimationSprite.Status;}
        }

        public float Left
        {
            // Example: X = 100 and width 40 give Left 80 and Right 120.
            get { return m_vPosition.X - m_vSize.X / 2.0f; }
        }

        public float Right
        {
            get { return m_vPosition.X + m_vSize.X / 2.0f; }
        }

        public float Top
        {
            get { return m_vPosition.Y - m_vSize.Y / 2.0f; }
        }

        public float Bottom
        {
            get { return m_vPosition.Y + m_vSize.Y / 2.0f; }
        }

        public override void Update(TimeSpan tsElapsed)
        {
            base.Update(tsElapsed);
            m_AnimationSprite.Update(tsElapsed);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);

            // Once the status is no longer Playing, nothing is drawn, but the object keeps moving.
            if (m_AnimationSprite.Status == SpriteAnimationStatus.Playing)
            {
                m_AnimationSprite.DrawCenter(
                    spriteBatch,
                    m_vPosition,
                    m_vSize,
                    0.0f,
                    SpriteEffects.None,
                    Color.White);
            }
        }
    }
}
