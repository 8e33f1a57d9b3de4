/*
 * Interpolates between two camera snapshots over time, on top of the inherited DurationTimer.
 * Camera creates it with start and end settings, calls InitiateMoveAll with a duration, then each
 * frame calls Update and reads GetNewSettings until IsDone; UpdateDestination can retarget the
 * interest during the move.
 */
using Microsoft.Xna.Framework;
using EvriVia.PureHelpers;
using EvriVia.Helpers;

namespace EvriVia.Graphics3D
{
    public class CameraMoveAll : DurationTimer
    {
        private CameraAllSetting m_CameraLookInitial;
        private CameraAllSetting m_CameraLookDestination;
        private LerpType m_LerpType;

        public CameraMoveAll(CameraAllSetting Initial, CameraAllSetting Destination, LerpType lerpType)
        {
            m_CameraLookInitial = Initial;
            m_CameraLookDestination = Destination;
            m_LerpType = lerpType;
        }

        public void InitiateMoveAll(int iDurationMS)
        {
            Initiate(iDurationMS);
        }

        public void UpdateDestination(Vector3 vDestinationInterest)
        {
            // Only the destination interest changes; the start snapshot is left alone, so the
            // interpolation keeps its original starting point.
            m_CameraLookDestination = new CameraAllSetting(m_CameraLookDestination.Position, 
                vDestinationInterest, m_CameraLookDestination.Offset, m_CameraLookDestination.FOV);
        }

        public CameraAllSetting GetNewSettings()
        {
            // Read once so position, interest, offset and field of view all use the same fraction
            // for this frame.
            float fLerpValue = LerpValue;

            CameraAllSetting result;
            // Every type other than Linear uses SnappyLerp for position, interest and field of
            // view, while the offset is always interpolated linearly.
            if (m_LerpType == LerpType.Linear)
            {
                result = new CameraAllSetting(
                    Vector3.Lerp(m_CameraLookInitial.Position, m_CameraLookDestination.Position,
                    fLerpValue),
                    Vector3.Lerp(m_CameraLookInitial.Interest, m_CameraLookDestination.Interest,
                    fLerpValue),
                    Vector3.Lerp(m_CameraLookInitial.Offset, m_CameraLookDestination.Offset,
                    fLerpValue),
                    MathHelper.Lerp(m_CameraLookInitial.FOV, m_CameraLookDestination.FOV, 
                    fLerpValue)
                    );
            }
            else
            {
                result = new CameraAllSetting(
                    HELPMATHXNA.SnappyLerp(m_CameraLookInitial.Position, m_CameraLookDestination.Position,
                    fLerpValue),
                    HELPMATHXNA.SnappyLerp(m_CameraLookInitial.Interest, m_CameraLookDestination.Interest,
                    fLerpValue),
                    Vector3.Lerp(m_CameraLookInitial.Offset, m_CameraLookDestination.Offset,
                    fLerpValue),
                    HELPMATH.SnappyLerp(m_CameraLookInitial.FOV, m_CameraLookDestination.FOV,
                    fLerpValue)
                    );
            }
            return result;
        }
    }
}
