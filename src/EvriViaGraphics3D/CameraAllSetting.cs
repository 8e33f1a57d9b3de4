/*
 * Holds an immutable snapshot of camera position, interest, offset and field of view, used by
 * Camera and CameraMoveAll as the start, end and interpolated settings of a move.
 */
using Microsoft.Xna.Framework;

namespace EvriVia.Graphics3D
{
    /// <summary>
    /// Having only getters, a stored copy can only be changed by replacing the whole value, which
    /// CameraMoveAll.UpdateDestination does.
    /// </summary>
    public struct CameraAllSetting
    {
        Vector3 m_vPosition;
        Vector3 m_vInterest;
        Vector3 m_vOffset;
        float m_fFOV;

        public CameraAllSetting(Vector3 vPosition, Vector3 vInterest, Vector3 vIntOffset, float fFOV)
        {
            m_vPosition = vPosition;
            m_vInterest = vInterest;
            m_vOffset = vIntOffset;
            m_fFOV = fFOV;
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

        public Vector3 Offset
        {
            get
            {
                return m_vOffset;
            }
        }

        public float FOV
        {
            get
            {
                return m_fFOV;
            }
        }
    }
}
