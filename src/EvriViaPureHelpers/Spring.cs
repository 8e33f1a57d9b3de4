using System;

namespace EvriVia.PureHelpers
{
	/// <summary>
	/// Damped spring pulled towards zero, with an optional random impulse added on every update.
	/// </summary>
	public class Spring
    {
        // Spring fields
        private float fSpringStrength;		// Spring constant
		private float fRandomImpulseRange;
        private float fDampening;			// Dampening constant
        private float fVelocity;			// Velocity
        private float fY;					// Output
        private float fTarget = 1.0f;

        /// <summary>
        /// Constructor
        /// </summary>
        public Spring(float fSpringStrength, float fRandomImpulseRange, float fDampening)
        {
            SetParameters(fSpringStrength, fRandomImpulseRange, fDampening);
        }

        /// <summary>
        /// Parameter function exposing spring constant and spring dampening to the user
        /// </summary>
        /// <param name="fSpringStrength">Spring constant</param>
        /// <param name="fDampening">Spring damping factor</param>
        public void SetParameters(float fSpringStrength, float fRandomImpulseRange, float fDampening)
        {
			SpringStabilityCheck(ref fSpringStrength, ref fRandomImpulseRange, ref fDampening);

            this.fSpringStrength = fSpringStrength;
            this.fRandomImpulseRange = fRandomImpulseRange;
            this.fDampening = fDampening;
        }


		private static void SpringStabilityCheck(ref float spring, ref float rand, ref float damp)
		{
		}


        /// <summary>
        /// Update positional and velocity aspects of the spring
        /// </summary>
        /// <param name="tsElapsed">Time step value required for incremental change calculation</param>
        public void Update(TimeSpan tsElapsed)
        {
			// Spring force scales with elapsed seconds, so a longer step gives a larger velocity
			// change.
			fVelocity += this._GetSpringVelocity(tsElapsed);

			float randImpulse = 0.0f;
			// Ranges below 0.001 turn the random impulse off, leaving it at zero.
			if (fRandomImpulseRange >= 0.001f)
			{
				// The loop repeats until the impulse is non-zero, so an enabled range always
				// pushes the spring.
				do 
				{ 
					randImpulse = HELPMATH.GetRandomFloatSigned(fRandomImpulseRange); 
				} while ( randImpulse == 0 );
			}

			fVelocity += randImpulse;
            // The factor is applied once per update regardless of elapsed time; with a dampening
            // of 0.1 velocity keeps 90 percent each step.
            fVelocity *= (fTarget - fDampening);
            fY += fVelocity;
        }

		private float _GetSpringVelocity(TimeSpan tsElapsed)
		{
			// Restoring force pulls towards zero: fY of 2, strength 5 and 0.1 seconds give -1.
			return -fY * fSpringStrength * (float)tsElapsed.TotalSeconds;
		}

        /// <summary>
        /// Fetch the computed spring value after performing Update()...
        /// </summary>
        public float Value { get { return fY; } }
    }
}
