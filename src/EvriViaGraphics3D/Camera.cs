/*
 * Models a perspective camera as a position, a point of interest and an extra look-at offset, and
 * builds XNA view and projection matrices from them. Rotate turns the view around a fixed
 * position, Orbit swings the position around a fixed interest, and Dolly and Pan translate the
 * camera, with Dolly and Pan then pulled back inside the distance and height limits by
 * MoveCameraPositionWithinBounds. The InitiateMove overloads snapshot the current settings and
 * either jump straight to the target or hand both snapshots to a CameraMoveAll and enter the
 * Moving state. While Moving, Update must be called each frame so UpdateMoving copies the
 * interpolated settings back, which overwrites any Rotate, Orbit, Dolly or Pan made in the
 * meantime.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using EvriVia.PureHelpers;
using EvriVia.Helpers;

namespace EvriVia.Graphics3D
{
    public class Camera
    {
        float m_fFieldOfView;
        float m_fAspectRatio;
        float m_fClipPlaneNear;
        float m_fClipPlaneFar;
        /// <summary>
        /// With the constructor defaults of 0 and float.MaxValue, the distance checks in
        /// MoveCameraPositionWithinBounds never fire.
        /// </summary>
        float m_fClosestDistanceToCOB;
        float m_fFurthestDistanceFromCOB;
        /// <summary>
        /// Null lets Orbit use the full 0.01 to π-0.01 zenith range; a value L caps the zenith at
        /// π/2 - L radians instead.
        /// </summary>
        float? m_fLowestCameraAngle;
        /// <summary>
        /// Defaults to float.MinValue, so no floor is applied unless a lowest Y is given.
        /// </summary>
        float m_fLowestCameraY;               
        Vector3 m_vPosition;
        Vector3 m_vInterest;
        /// <summary>
        /// Added to the interest only when ViewMatrix is built; Rotate, Orbit, Dolly, Pan and the
        /// bounds check never read or change it, so only the InitiateMove paths move it.
        /// </summary>
        Vector3 m_vOffset;      // from Interest but no constraints
        Vector3 m_vCenterOfBounds;
        CameraState m_CameraState;
        CameraMoveAll m_CameraMoveAll;
        GameTimeM m_GameTimeDebug = new GameTimeM();

        public Camera(Vector3 vPosition,
            Vector3 vInterest,
            Vector3 vCenterOfBounds,
            float fFieldOfView,
            float fAspectRatio,
            float fClipPlaneNear,
            float fClipPlaneFar,
            float? fClosestDistanceToCOB,
            float? fFurthestDistanceFromCOB,
            float? fLowestCameraAngle,
            float? fLowestCameraY)
        {
            // GLOBALS.Assert is compiled only in DEBUG builds, and this check allows zero while
            // the FieldOfView setter requires a value above zero.
            GLOBALS.Assert(fFieldOfView >= 0.0f);
            m_fFieldOfView = fFieldOfView;
            m_fAspectRatio = fAspectRatio;
            m_fClipPlaneNear = fClipPlaneNear;
            m_fClipPlaneFar = fClipPlaneFar;
            m_fLowestCameraAngle = fLowestCameraAngle;
            m_fClosestDistanceToCOB = fClosestDistanceToCOB ?? 0f;
            m_fFurthestDistanceFromCOB = fFurthestDistanceFromCOB ?? float.MaxValue;
            // The lowest Y is applied only in MoveCameraPositionWithinBounds, so it limits Dolly
            // and Pan but not Orbit or a camera move.
            m_fLowestCameraY = fLowestCameraY ?? float.MinValue;

            m_vPosition = vPosition;
            m_vInterest = vInterest;
            m_vOffset = Vector3.Zero;
            m_vCenterOfBounds = vCenterOfBounds;
            // Starting Free means Update does nothing until an InitiateMove with a nonzero
            // duration switches to Moving.
            m_CameraState = CameraState.Free;
        }
        public Matrix ViewMatrix
        {
            get
            {
                // The up vector is always world +Y, regardless of how the camera has been rotated
                // or orbited.
                return Matrix.CreateLookAt(m_vPosition,
                    m_vInterest + m_vOffset, new Vector3(0f, 1f, 0f));
            }
        }
        public Matrix ProjectionMatrix
        {
            get
            {
                // The field of view is kept in degrees and converted here; for example 45 becomes
                // π/4 radians.
                return Matrix.CreatePerspectiveFieldOfView(
                    MathHelper.ToRadians(m_fFieldOfView), m_fAspectRatio,
                    m_fClipPlaneNear, m_fClipPlaneFar);
            }
        }

        public float FieldOfView            
        {
            set
            {
                GLOBALS.Assert(value > 0);
                m_fFieldOfView = value;
            }
            get
            {
                return m_fFieldOfView;
            }
        }

        public void Rotate(float dx, float dy)
        {
            InternalRotate(dx, dy);
        }

        /// <summary>
        /// Keeps the position fixed and moves the interest over a sphere centred on the position,
        /// keeping the position-to-interest distance; dx lowers the azimuth and dy raises the
        /// zenith, both in radians.
        /// </summary>
        void InternalRotate(float dx, float dy)
        {
            if (dx == 0 && dy == 0)
                return;

            // internalize our cartesian position
            float fNewLength = (m_vInterest - m_vPosition).Length();
            
            // get azimuth and zenith angles
            float fPhi = HELPMATHXNA.PhiBetweenTwoPoints(m_vPosition, m_vInterest);
            float fTheta = HELPMATHXNA.ThetaBetweenTwoPoints(m_vPosition, m_vInterest);

            // change them appropriately
            if (dx != 0)
                fPhi -= dx;
            if (dy != 0)
            {
                fTheta += dy;
                // Keeps the zenith just short of 0 and π, so repeated dy input cannot carry it
                // past either end.
                fTheta = MathHelper.Clamp(fTheta, 0.01f, (float)Math.PI - 0.01f);
            }
            
            // get cartesian from spherical
            Vector3 vNewRotation = HELPMATHXNA.GetVectorFromDistanceAndAngles(
                fNewLength, fPhi, fTheta);

            // finally put it in the first person location
            vNewRotation += m_vPosition;
            m_vInterest = vNewRotation;
        }

        public void Orbit(float dx, float dy)
        {
            InternalOrbit(dx, dy);
        }

        /// <summary>
        /// Passes the points in the reverse order to InternalRotate, so the angles describe the
        /// position as seen from the interest, and the position moves over a sphere of unchanged
        /// radius centred on the interest.
        /// </summary>
        void InternalOrbit(float dx, float dy)
        {
            if (dx == 0 && dy == 0)
                return;

            // internalize our cartesian position
            float fNewLength = (m_vInterest - m_vPosition).Length();

            // get azimuth and zenith angles
            float fPhi = HELPMATHXNA.PhiBetweenTwoPoints(m_vInterest, m_vPosition);
            float fTheta = HELPMATHXNA.ThetaBetweenTwoPoints(m_vInterest, m_vPosition);

            // change them appropriately
            if (dx != 0)
                fPhi -= dx;
            if (dy != 0)
            {
                fTheta += dy;
                if (m_fLowestCameraAngle != null)
                {
                    // With a lowest angle of 0.2, for example, the zenith is held between 0.01 and
                    // about 1.3708 radians.
                    fTheta = MathHelper.Clamp(fTheta, 0.01f, 
                        (float)Math.PI / 2f - 
                        m_fLowestCameraAngle.Value);
                }
                else
                {
                    fTheta = MathHelper.Clamp(fTheta, 0.01f,
                        (float)Math.PI - 0.01f);
                }
            }

            // get cartesian from spherical
            Vector3 vNewRotation =
                HELPMATHXNA.GetVectorFromDistanceAndAngles(
                fNewLength, fPhi, fTheta);

            // finally put it in the reference frame offset by the interest
            vNewRotation += m_vInterest;
            // Unlike Dolly and Pan, the orbited position is not passed through
            // MoveCameraPositionWithinBounds, so the distance and lowest-Y limits are not applied
            // here.
            m_vPosition = vNewRotation;
        }

        public void Dolly(float dx, float dy, bool bMoveInterestToo)        
        {
            InternalDolly(dx, dy, bMoveInterestToo);
        }
        /// <summary>
        /// Pushes the position radially back onto the sphere bounds around the centre of bounds,
        /// then raises it to the lowest Y. For example, with the centre at the origin, a furthest
        /// distance of 100 and the position at (0,0,150), the position becomes (0,0,100).
        /// </summary>
        private void MoveCameraPositionWithinBounds(bool bMoveInterestToo)
        {
            Vector3 vBeforePosition = m_vPosition;
            Vector3 vNormalized;

            // move in or out if outside max or min distance
            Vector3 vDistance = m_vPosition - m_vCenterOfBounds;
            // Both distance checks use vDistance measured before either correction.
            if (vDistance.Length() > m_fFurthestDistanceFromCOB)
            {
                vNormalized = vDistance;
                vNormalized.Normalize();
                m_vPosition = m_vCenterOfBounds + vNormalized * m_fFurthestDistanceFromCOB;
            }
            if (vDistance.Length() < m_fClosestDistanceToCOB)
            {
                vNormalized = vDistance;
                vNormalized.Normalize();
                m_vPosition = m_vCenterOfBounds + vNormalized * m_fClosestDistanceToCOB;
            }
            // camera lowest point it can go
            if (m_vPosition.Y < m_fLowestCameraY)
            {
                m_vPosition.Y = m_fLowestCameraY;
            }

            // change interest also if they asked
            if (bMoveInterestToo)
            {
                // The interest is shifted by the same total correction, so the view direction is
                // kept when the caller is moving both points.
                m_vInterest += m_vPosition - vBeforePosition;
            }
        }

        /// <summary>
        /// Moves the position by dx+dy along the line of sight, with positive values moving away
        /// from the interest. For example, position (0,0,10), interest at the origin and dx 2 gives
        /// a delta of (0,0,-2), and subtracting it puts the position at (0,0,12).
        /// </summary>
        void InternalDolly(float dx, float dy, bool bMoveInterestToo)
        {            
            Vector3 v, vNorm;
            // get distance along the line of sight
            float fMoveDistance = dx + dy;

            // determine delta vector along line of sight
            v = m_vInterest - m_vPosition;
            vNorm = v;   // copy
            vNorm.Normalize();
            vNorm = vNorm * fMoveDistance;

            // move cam along that delta for dolly
            m_vPosition -= vNorm;
            // move interest too
            if (bMoveInterestToo)
            {
                m_vInterest -= vNorm;
            }
            MoveCameraPositionWithinBounds(bMoveInterestToo);
        }
        
        public void Pan(float dx, float dy)
        {
            InternalPan(dx, dy);
        }

        /// <summary>
        /// Slides position and interest together across the view. Heading is the line of sight
        /// turned 90 degrees in the XZ plane, and vertical is the cross product of sight and
        /// heading. Looking along (0,0,-1), heading is (1,0,0) and vertical is (0,-1,0), so dx 1
        /// moves both points 20 along +X and dy 1 moves them 20 up.
        /// </summary>
        void InternalPan(float dx, float dy)
        {
            Vector3 vHeadingNorm;
            Vector3 vVerticalNorm;
            Vector3 vLineOfSight;
            Vector3 vHV;
            const float fSensitivity = -20f;

            Vector3 vPositionLocal = m_vPosition;

            // Get our heading zero being along z
            vLineOfSight = m_vInterest - vPositionLocal;

            vLineOfSight.Normalize();
            vHeadingNorm = new Vector3(-vLineOfSight.Z, 0, vLineOfSight.X); // 90 rotation
            vHeadingNorm.Normalize();
            vVerticalNorm = Vector3.Cross(vLineOfSight, vHeadingNorm);
            vVerticalNorm.Normalize();
            vHeadingNorm.Normalize();
            vVerticalNorm = fSensitivity * vVerticalNorm * dy;
            vHeadingNorm = -fSensitivity * 1 * vHeadingNorm * dx;
            vHV = vHeadingNorm + vVerticalNorm;
            m_vPosition += vHV;
            m_vInterest += vHV;
            // Passing true keeps the interest moved by any bounds correction, so a clamped pan
            // does not change the view direction.
            MoveCameraPositionWithinBounds(true);
        }

        /// <summary>
        /// Each public overload fills the settings it does not take from the camera's current
        /// values at the time of the call; this one sets all four, including the field of view in
        /// degrees.
        /// </summary>
        public void InitiateMove(Vector3 vPosition, Vector3 vInterest, Vector3 vOffset,
            float fFOV, int iDurationMS, LerpType lerpType)
        {
            CameraAllSetting destination = new CameraAllSetting(
                vPosition, vInterest, vOffset, fFOV);
            InitiateMove(destination, iDurationMS, lerpType);
        }

        public void InitiateMove(Vector3 vPosition, Vector3 vInterest, Vector3 vOffset,
            int iDurationMS, LerpType lerpType)
        {
            CameraAllSetting destination = new CameraAllSetting(
                vPosition, vInterest, vOffset, m_fFieldOfView);
            InitiateMove(destination, iDurationMS, lerpType);
        }

        public void InitiateMove(Vector3 vPosition, Vector3 vInterest, 
            int iDurationMS, LerpType lerpType)
        {
            CameraAllSetting destination = new CameraAllSetting(
                vPosition, vInterest, m_vOffset, m_fFieldOfView);
            InitiateMove(destination, iDurationMS, lerpType);
        }

        public void InitiateMovePositionOnly(Vector3 vPosition, int iDurationMS,
            LerpType lerpType)
        {
            CameraAllSetting destination = new CameraAllSetting(
                vPosition, m_vInterest, m_vOffset, m_fFieldOfView);
            InitiateMove(destination, iDurationMS, lerpType);
        }

        public void InitiateMoveInterestOnly(Vector3 vInterest, int iDurationMS,
            LerpType lerpType)
        {
            CameraAllSetting destination = new CameraAllSetting(
                m_vPosition, vInterest, m_vOffset, m_fFieldOfView);
            InitiateMove(destination, iDurationMS, lerpType);
        }

        /// <summary>
        /// The start of the move is the camera as it is now, and any move already under way is
        /// replaced by the new CameraMoveAll.
        /// </summary>
        void InitiateMove(CameraAllSetting cameraAllDestination, int iDurationMS,
            LerpType lerpType)
        {
            CameraAllSetting cameraAllInitial = new CameraAllSetting(m_vPosition,
                m_vInterest, m_vOffset, m_fFieldOfView);
            m_CameraMoveAll = new CameraMoveAll(cameraAllInitial, 
                cameraAllDestination, lerpType);
            // A zero duration applies the destination at once and leaves the camera Free; the new
            // CameraMoveAll is created but never started.
            if (iDurationMS == 0)
            {
                m_vPosition = cameraAllDestination.Position;
                m_vInterest = cameraAllDestination.Interest;
                m_vOffset = cameraAllDestination.Offset;
                m_fFieldOfView = cameraAllDestination.FOV;
                m_CameraState = CameraState.Free;
            }
            else
            {
                m_CameraMoveAll.InitiateMoveAll(iDurationMS);
                m_CameraState = CameraState.Moving;
            }
        }

        /// <summary>
        /// When Free the interest changes at once; when Moving only the destination interest is
        /// retargeted, so the move keeps its start point and bends toward the new target.
        /// </summary>
        public void ChangeInterest(Vector3 vNewInterest)
        {
            switch (m_CameraState)
            {
                case CameraState.Free:
                    m_vInterest = vNewInterest;
                    break;

                case CameraState.Moving:
                    m_CameraMoveAll.UpdateDestination(vNewInterest);
                    break;

                default:
                    // The message is built and written only in DEBUG builds.
                    GLOBALS.WriteError("Unknown value " + m_CameraState);
                    break;
            }
        }

        /// <summary>
        /// Update position and interests while camera is in the "Moving" state.
        /// </summary>
        /// <param name="gameTime"></param>
        void UpdateMoving(GameTimeM gameTime)
        {
            GLOBALS.Assert(m_CameraMoveAll != null);
            // m_GameTimeDebug is only stored, never read.
            m_GameTimeDebug = gameTime;
            m_CameraMoveAll.Update(gameTime);
            CameraAllSetting cameraAllSetting = m_CameraMoveAll.GetNewSettings();
            m_fFieldOfView = cameraAllSetting.FOV;
            m_vPosition = cameraAllSetting.Position;
            m_vInterest = cameraAllSetting.Interest;
            m_vOffset = cameraAllSetting.Offset;

            // The settings from the last step are applied before the state returns to Free, so the
            // camera ends the move on the interpolated final values.
            if (m_CameraMoveAll.IsDone)
            {
                m_CameraState = CameraState.Free;
            }
        }

        public void Update(GameTimeM gameTime)
        {
            switch (m_CameraState)
            {
                case CameraState.Moving:
                    UpdateMoving(gameTime);
                    break;
            }
        }

        public Vector3 Position
        {
            get
            {
                return m_vPosition;
            }
        }
        
        public Vector3 Interest
        {
            get
            {
                return m_vInterest;
            }
        }

        public CameraState CameraState
        {
            get
            {
                return m_CameraState;
            }
        }
    }
}
