/*
 * Wraps one avatar animation that is either a built-in AvatarAnimationPreset or a custom
 * FullAnimation, together with a looping flag. The constructor that is called sets m_bPreset, and
 * bIsPreset and ToString use that flag to decide which half applies. Only getters are public, so
 * the object does not change after construction.
 */
namespace EvriVia.Avatars
{
    using System;
    using Microsoft.Xna.Framework.GamerServices;

    /// <summary>
    /// Helper class which abstracts our use of animations placed on an avatar.
    /// </summary>
    public class AbstractedAvatarAnimation
    {
        #region Public members
        public bool bIsPreset
        {
            get
            {
                return m_bPreset;
            }
        }

        public AvatarAnimationPreset PresetAnimation
        {
            get
            {
                return m_Preset;
            }
        }

        public String szCustomAnimation
        {
            get
            {
                return m_szName;
            }
        }

        public FullAnimation CustomAnimation
        {
            get
            {
                return m_FullAnimation;
            }
        }

        public bool bLooping
        {
            get
            {
                return m_bLoop;
            }
        }

        public AbstractedAvatarAnimation(AvatarAnimationPreset preset, bool bLooping)
        {
            m_bPreset = true;
            m_Preset = preset;
            m_bLoop = bLooping;
            // Empty rather than null, so szCustomAnimation does not return null for a preset.
            m_szName = String.Empty;
            m_FullAnimation = null;
        }

        public AbstractedAvatarAnimation(FullAnimation fullAnimation, bool bLooping)
        {
            m_bPreset = false;
            // fullAnimation must not be null, since its szName is read here.
            m_szName = fullAnimation.szName;
            m_bLoop = bLooping;

            // The preset field still needs a value in this mode, so it takes this fixed cast;
            // check bIsPreset before relying on PresetAnimation.
            m_Preset = (AvatarAnimationPreset)28;
            m_FullAnimation = fullAnimation;
        }

        public AbstractedAvatarAnimation(AbstractedAvatarAnimation copy)
        {
            m_bPreset = copy.m_bPreset;
            m_szName = copy.m_szName;
            // Only the reference is copied, so both objects share one FullAnimation instance.
            m_FullAnimation = copy.m_FullAnimation;
            m_bLoop = copy.m_bLoop;
            m_Preset = copy.m_Preset;
        }

        public override string ToString()
        {
            if (m_bPreset)
            {
                return m_Preset.ToString();
            }
            else
            {
                return m_szName;
            }
        }
        #endregion

        #region Private members
        private bool m_bPreset;
        private AvatarAnimationPreset m_Preset;
        private String m_szName;
        private FullAnimation m_FullAnimation;
        private bool m_bLoop;
        #endregion
    }
}
