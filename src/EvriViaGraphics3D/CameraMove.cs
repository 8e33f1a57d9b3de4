/*
 * Animates a camera over a timed interval, with progress coming from the LerpValue inherited from
 * DurationTimer. CameraMoveRotation stores the starting and target camera placements as a distance
 * and two angles (phi and theta) around a look-at point. Each call to GetNewCameraPosition
 * interpolates those three values and rebuilds a world position around that fixed point.
 * CameraMoveInterest moves the look-at point itself in a straight line. Each mover must be
 * initiated before it is queried, because initiation sets the endpoints and starts the timer.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using EvriVia.PureHelpers;
using EvriVia.Helpers;
using System.Diagnostics;

namespace EvriVia.Graphics3D
{
    public enum CameraState
    {
        Free,
        Moving
    }

    public enum LerpType
    {
        Uninitialized,
        Linear,
        Snappy
    }

    public class CameraMoveRotation : DurationTimer
    {
        private CameraRotationSettings m_CRSFrom;
        private CameraRotationSettings m_CRSTo;
        private CameraRotationSettings m_CRSMid;

        /// <summary>
        /// The pivot stays fixed for the whole move, because only distance and angles are
        /// interpolated.
        /// </summary>
        private Vector3 m_CameraInterest;
       
        public CameraMoveRotation()
        {
        }

        public void InitiateRotationToCurrentTarget(Vector3 CameraPosition, Vector3 CameraInterest, CameraRotationSettings CRS,  int iDurationMS)
        {
            // m_CRSFrom is a struct field, so this call updates the stored value in place rather
            // than a copy.
            m_CRSFrom.SetBasedOnPositionAndInterest(CameraPosition, CameraInterest);
            m_CRSTo = CRS;
            // Shifts the target phi by a full turn so the camera sweeps the short way around. For
            // example, going from 3.0 to -3.0 gives a difference of -6.0, which is below -π, so
            // the target becomes about 3.283 and the sweep is 0.283 radians instead of 6.0.
            // Because this writes through the Phi property, it skips the range asserts in Set.
            if (m_CRSTo.Phi - m_CRSFrom.Phi > MathHelper.Pi)
                m_CRSTo.Phi -= MathHelper.TwoPi;
            else if (m_CRSTo.Phi - m_CRSFrom.Phi < -MathHelper.Pi)
                m_CRSTo.Phi += MathHelper.TwoPi;
            m_CameraInterest = CameraInterest;
            this.Initiate(iDurationMS);
        }

        public Vector3 GetNewCameraPosition()
        {
            float f = LerpValue;
            m_CRSMid = CameraRotationSettings.SnappyLerp( m_CRSFrom, m_CRSTo, f);

            GLOBALS.WriteLine(2, "Lerp = " + f);
            Vector3 vCameraVector = m_CRSMid.GetVectorToCamera();

            // The spherical vector points from the interest out to the camera, so adding it to the
            // interest gives the camera position.
            return m_CameraInterest + vCameraVector;
        }

    }

    public class CameraMoveInterest : DurationTimer
    {
        private Vector3 m_vInitialInterest;
        private Vector3 m_vDestinationInterest;

        public CameraMoveInterest()
        {
        }

        public void InitiateInterestMove(Vector3 InitialInterest, Vector3 DestinationInterest, int iDurationMS)
        {
            m_vInitialInterest = InitialInterest;
            m_vDestinationInterest = DestinationInterest;
            this.Initiate(iDurationMS);
        }

        public Vector3 GetNewInterestPosition()
        {
            float f = LerpValue;
            // Plain linear blend: f of 0 returns the initial point and f of 1 returns the
            // destination.
            return Vector3.Lerp(m_vInitialInterest, m_vDestinationInterest, f);
        }

    }


    public struct CameraRotationSettings
    {
        private float m_fDistance;
        private float m_fPhi;
        private float m_fTheta;

        public float Phi { get { return m_fPhi; } set {  m_fPhi = value; } }  

        public Vector3 GetVectorToCamera()
        {
            return HELPMATHXNA.GetVectorFromDistanceAndAngles(m_fDistance, m_fPhi, m_fTheta);
        }

        /// <summary>
        /// A struct constructor must assign every field before it can call an instance method, so
        /// the zeroing lines are required.
        /// </summary>
        public CameraRotationSettings(Vector3 vCameraPosition, Vector3 vCameraInterest)
        {
            m_fDistance = 0;
            m_fPhi = 0;
            m_fTheta = 0;
            this.SetBasedOnPositionAndInterest(vCameraPosition, vCameraInterest);
        }

        public CameraRotationSettings(float p_fDistance, float p_fPhi, float p_fTheta)
        {
            m_fDistance = 0;
            m_fPhi = 0;
            m_fTheta = 0;
            this.Set(p_fDistance, p_fPhi, p_fTheta);
        }

        public void SetBasedOnPositionAndInterest(Vector3 vCameraPosition, Vector3 vCameraInterest)
        {
            m_fDistance = (vCameraInterest - vCameraPosition).Length();
            m_fPhi = HELPMATHXNA.PhiBetweenTwoPoints(vCameraInterest, vCameraPosition);
            m_fTheta = HELPMATHXNA.ThetaBetweenTwoPoints(vCameraInterest, vCameraPosition);
        }

        public void Set(float p_fDistance, float p_fPhi, float p_fTheta)
        {
            // These asserts require a positive distance, phi within [-π, π] and theta within [0,
            // π]. They only run in debug builds.
            Debug.Assert(p_fDistance > 0);
            Debug.Assert(Math.Abs(p_fPhi) <= Math.PI);
            Debug.Assert(p_fTheta >= 0);
            Debug.Assert(p_fTheta <= Math.PI);
            m_fDistance = p_fDistance;
            m_fPhi = p_fPhi;
            m_fTheta = p_fTheta;
        }

        /// <summary>
        /// Mutates this value in place with a plain linear blend and no phi wrap handling.
        /// </summary>
        public void MovePartwayTo(CameraRotationSettings c2, float f)
        {
            m_fDistance = MathHelper.Lerp(m_fDistance, c2.m_fDistance, f);
            m_fPhi = MathHelper.Lerp(m_fPhi, c2.m_fPhi, f);
            m_fTheta = MathHelper.Lerp(m_fTheta, c2.m_fTheta, f);
        }

        /// <summary>
        /// Returns a new value, and c1 and c2 are by-value copies, so the callers' settings stay
        /// unchanged.
        /// </summary>
        public static CameraRotationSettings SnappyLerp(CameraRotationSettings c1, CameraRotationSettings c2, float f)
        {
            CameraRotationSettings c3 = new CameraRotationSettings();
            c3.m_fDistance = HELPMATH.SnappyLerp(c1.m_fDistance, c2.m_fDistance, f);
            c3.m_fPhi = HELPMATH.SnappyLerp(c1.m_fPhi, c2.m_fPhi, f);
            c3.m_fTheta= HELPMATH.SnappyLerp(c1.m_fTheta, c2.m_fTheta, f);
            return c3;
        }
        
    }
}
