/*
 * A base for objects that carry a centre position, size, velocity, acceleration, rotation and
 * rotation speed. Update moves them by integrating over the elapsed seconds. Intersects tests
 * overlap of axis-aligned integer rectangles centred on the position, so rotation plays no part in
 * collision.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using EvriVia.PureHelpers;
using EvriVia.Helpers;

namespace EvriVia.Graphics
{
    // Abstract class for moving objects
    public abstract class MovingObject
    {
        #region Members
        protected Vector2 m_vPosition;
        protected Vector2 m_vSize;

        protected Vector2 m_vVelocity;
        protected Vector2 m_vAcceleration;

        private float m_fRotation;
        private float m_fRotationVelocity;
        #endregion

        protected MovingObject() { }

        #region Properties
        public float Rotation
        {
            set { m_fRotation = value; }
            get { return m_fRotation; }
        }

        public float RotationVelocity
        {
            set { m_fRotationVelocity = value; }
            get { return m_fRotationVelocity; }
        }

        public Vector2 Position
        {
            set { m_vPosition = value; }
            get { return m_vPosition; }
        }

        public Vector2 Velocity
        {
            set { m_vVelocity = value; }
            get { return m_vVelocity; }
        }

        public Vector2 Acceleration
        {
            set { m_vAcceleration = value; }
            get { return m_vAcceleration; }
        }
        #endregion

        /// <summary>
        /// Both boxes are built the same way, with int truncation, before Rectangle.Intersects is
        /// used.
        /// </summary>
        public bool Intersects(MovingObject obj)
        {
            Rectangle rectangleA = MovingObject.RectangleFromVectors(m_vPosition, m_vSize);
            Rectangle rectangleB = MovingObject.RectangleFromVectors(obj.m_vPosition, obj.m_vSize);

            return rectangleA.Intersects(rectangleB);
        }

        /// <summary>
        /// Example: position (100, 50) and size (30, 20) give the top-left (85, 40), so the
        /// rectangle is (85, 40, 30, 20). Casting truncates toward zero, so -2.5 becomes -2.
        /// </summary>
        public static Rectangle RectangleFromVectors(Vector2 vPos, Vector2 vSize)
        {
            Vector2 vPosPrim = vPos - (vSize / 2.0f);

            return new Rectangle(
                (int)vPosPrim.X,
                (int)vPosPrim.Y,
                (int)vSize.X,
                (int)vSize.Y);
        }

        #region Virtuals
        /// <summary>
        /// Position moves with the old velocity before acceleration updates it. Example: velocity
        /// (10, 0), acceleration (0, 5), 0.5 s gives a move of (5, 0) and a new velocity of (10,
        /// 2.5).
        /// </summary>
        public virtual void Update(TimeSpan tsElapsed)
        {
            m_vPosition += m_vVelocity * (float)tsElapsed.TotalSeconds;
            m_vVelocity += m_vAcceleration * (float)tsElapsed.TotalSeconds;

            // RotationVelocity is a rate per second, scaled the same way as velocity.
            Rotation += RotationVelocity * (float)tsElapsed.TotalSeconds;
        }
        #endregion
    }
}
