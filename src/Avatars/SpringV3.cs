/*
 * Simulates a damped spring on each axis that pulls a position back toward zero while random kicks
 * jostle it. Call Update once per frame and read Value afterwards. The parameter checks report
 * through DebugLogger, so a logger must be set with InitAvatars.SetLogging beforehand.
 */
namespace EvriVia.Avatars
{
    using System;
    using EvriVia.Helpers;
    using Microsoft.Xna.Framework;

    public class SpringV3
    {
        private Vector3 SpringStrength;

        private Vector3 RandomImpulseRange;

        private Vector3 Dampening;
        
        private Vector3 Position = Vector3.Zero;

        private Vector3 Velocity = Vector3.Zero;

        private Vector3 OneVec = new Vector3(1.0f);

        public SpringV3(Vector3 vSpringStrength, Vector3 vRandomImpulseRange, Vector3 vDampening)
        {
            SetParameters(vSpringStrength, vRandomImpulseRange, vDampening);
        }

        public SpringV3(float fSpringStrength, float fRandomImpulseRange, float fDampening)
            : this(new Vector3(fSpringStrength), new Vector3(fRandomImpulseRange), new Vector3(fDampening))
        {
        }

        public void SetParameters(Vector3 vSpringStrength, Vector3 vRandomImpulseRange, Vector3 vDampening)
        {
            CheckParameters(ref vSpringStrength, ref vRandomImpulseRange, ref vDampening);

            SpringStrength = vSpringStrength;
            RandomImpulseRange = vRandomImpulseRange;
            Dampening = vDampening;
        }

        public void SetParameters(float fSpringStrength, float fRandomImpulseRange, float fDampening)
        {
            SetParameters(new Vector3(fSpringStrength), new Vector3(fRandomImpulseRange), new Vector3(fDampening));
        }

        /// <summary>
        /// Each axis must have a strength above 0, an impulse range of at least 0, and a dampening
        /// from 0 to 1.
        /// </summary>
        private static void CheckParameters(ref Vector3 vSpringStrength, ref Vector3 vRandomImpulseRange, ref Vector3 vDampening)
        {
            DebugLogger.Logger.Assert(vSpringStrength.X > 0);
            DebugLogger.Logger.Assert(vSpringStrength.Y > 0);
            DebugLogger.Logger.Assert(vSpringStrength.Z > 0);
            DebugLogger.Logger.Assert(vRandomImpulseRange.X >= 0);
            DebugLogger.Logger.Assert(vRandomImpulseRange.Y >= 0);
            DebugLogger.Logger.Assert(vRandomImpulseRange.Z >= 0);
            DebugLogger.Logger.Assert(vDampening.X >= 0);
            DebugLogger.Logger.Assert(vDampening.Y >= 0);
            DebugLogger.Logger.Assert(vDampening.Z >= 0);
            DebugLogger.Logger.Assert(vDampening.X <= 1);
            DebugLogger.Logger.Assert(vDampening.Y <= 1);
            DebugLogger.Logger.Assert(vDampening.Z <= 1);
        }

        public void Update(TimeSpan tsElapsed)
        {
            // Only the spring pull is scaled by elapsed time. For example, a position of 2, a
            // strength of 3 and 0.5 s elapsed add -3 to the velocity.
            Velocity += GetSpringAccelerationForTime(tsElapsed);

            // The random kick is drawn within RandomImpulseRange on each axis and is not scaled by
            // elapsed time.
            var addVelocity = HELPMATHXNA.GetRandomNonzeroVector3Signed(RandomImpulseRange);
            Velocity += addVelocity;
            // A dampening of 0.1 keeps 90% of the velocity each update; a dampening of 1 stops the
            // spring entirely.
            Velocity *= OneVec - Dampening;
            
            // The position moves by the whole velocity on every update, regardless of frame
            // length.
            Position += Velocity;
        }

        private Vector3 GetSpringAccelerationForTime(TimeSpan tsElapsed)
        {
            return -Position * SpringStrength * (float)tsElapsed.TotalSeconds;
        }

        public Vector3 Value
        {
            get { return Position; }
        }
    }
}
