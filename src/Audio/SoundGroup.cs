/*
 * Holds a named list of sound names with weights and picks the next name to play through a
 * SoundGroupTracker built for the current play type. Each Add or SetPlayType replaces the tracker,
 * because the tracker copies the item count when it is built, and this also restarts its order or
 * shuffle.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace EvriVia.Audio
{
    public class SoundGroup
    {
        public const SoundGroupPlayType DefaultPlayType = SoundGroupPlayType.Shuffle;
        string m_szGroupName;
        List<NameAndWeight> m_soundNamesAndWeights;
        SoundGroupTracker m_soundGroupTracker;
        SoundGroupPlayType m_playType;
        float m_fDefaultVolume = 0.5f;

        public SoundGroup(string szGroupName, SoundGroupPlayType playType)
        {
            this.m_szGroupName = szGroupName;
            this.m_soundNamesAndWeights = new List<NameAndWeight>();
            this.m_playType = playType;
        }

        public SoundGroup(string szGroupName) : this(szGroupName, SoundGroupPlayType.Shuffle) { }

        /// <summary>
        /// Volume for playing sounds with this group. 0.0f - 1.0f. Defaults to 0.5f.
        /// </summary>
        public float DefaultVolume
        {
            get { return m_fDefaultVolume; }
            set { m_fDefaultVolume = value; }
        }

        public void Add(string szFriendlyName)
        {
            NameAndWeight nw = new NameAndWeight(szFriendlyName, 100);
            m_soundNamesAndWeights.Add(nw);
            // A new tracker is needed so that its count includes the added name, and any position
            // in the current order is lost.
            UpdateSoundGroupTracker();
        }

        public void Add(string szFriendlyName, int iWeight)
        {
            NameAndWeight nw = new NameAndWeight(szFriendlyName, iWeight);
            m_soundNamesAndWeights.Add(nw);
            UpdateSoundGroupTracker();
        }

      
        [Conditional("DEBUG")]
        public void VerifyDoesntExist(string szFriendlyName)
        {
            foreach (NameAndWeight nw in m_soundNamesAndWeights)
            {
                string.Compare(nw.szSoundName, szFriendlyName, System.StringComparison.OrdinalIgnoreCase);
            }
        }

        private void UpdateSoundGroupTracker()
        {
            m_soundGroupTracker = new SoundGroupTracker(this, m_playType);
        }

        /// <summary>
        /// Changing the play type starts a fresh sequence; for example, a Shuffle group switched to
        /// Ordered begins again at index 0.
        /// </summary>
        public void SetPlayType(SoundGroupPlayType playType)
        {
            m_playType = playType;
            UpdateSoundGroupTracker();
        }

        /// <summary>
        /// The tracker returns an index into the list. The tracker is first made by Add or
        /// SetPlayType, so at least one Add must come before this call.
        /// </summary>
        public string GetNextFriendlyName()
        {
            return m_soundNamesAndWeights[m_soundGroupTracker.GetNext()].szSoundName;
        }

        public string Name
        {
            get { return m_szGroupName; }
        }

        public List<NameAndWeight> SoundNamesAndWeights
        {
            get { return m_soundNamesAndWeights; }
        }

        public int Count
        {
            get { return m_soundNamesAndWeights.Count; }
        }
    }
}
