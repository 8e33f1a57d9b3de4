/*
 * Plays sounds from one group of a SoundCollection again and again, with a random pause between
 * them. Start either plays at once or begins with a pause. After that, Update, called every frame,
 * moves between Playing and BetweenSounds. When the current sound reports Stopped, it is deleted
 * and a delay of MinDelay to MaxDelay milliseconds starts. When the delay runs out, the next sound
 * is fetched with a random pan and the set volume. Stop deletes any held sound and resets the
 * state.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace EvriVia.Audio
{
    public class SoundGroupPlayer
    {
        public const int MinDelayDefault = 500;
        public const int MaxDelayDefault = 6000;
        public const float MinPanDefault = 0f;
        public const float MaxPanDefault = 0f;
        public const float fDefaultVolumeSound = 0.5f;
        public const float fDefaultVolumeMusic = 0.25f;

        /// <summary>
        /// Delay bounds are in milliseconds, and the setters keep MinDelay no greater than
        /// MaxDelay, as the random delay draw needs.
        /// </summary>
        private int m_iMinDelay = MinDelayDefault;
        private int m_iMaxDelay = MaxDelayDefault;
        private int m_iCurrentInterval;
        private float m_fMinPan;
        private float m_fMaxPan;
        private float m_fChosenPan;
        private float m_fVolume = fDefaultVolumeSound;
        private bool m_bLooping;

        private readonly SoundCollection m_soundCollection;
        private readonly string m_szSoundGroup;
        private IPlayableSound m_ps;
        /// <summary>
        /// Starts as Stopped, the enum's first value, so Update does nothing before Start.
        /// </summary>
        private SoundGroupPlayerState m_state;
        /// <summary>
        /// Holds the state to restore on Unpause, and is Invalid while not paused.
        /// </summary>
        private SoundGroupPlayerState m_statePrePause = SoundGroupPlayerState.Invalid;
        private DelayTimer m_delayTimer;
        private readonly Random m_random = new Random();
        private LogCallbackFunction m_logCallback;
        private string m_szSoundCollectionName; 


        public SoundGroupPlayer(SoundCollection soundCollectionBase, string szSoundGroup, LogCallbackFunction logCallback)
        {
            m_soundCollection = soundCollectionBase;
            m_szSoundGroup = szSoundGroup;
            m_logCallback = logCallback;
            m_szSoundCollectionName = soundCollectionBase.Name;
        }
        
        public void Start(bool bLooping, bool bStartWithDelay)
        {
            // Looping is kept and applied to each sound fetched later, not only to the first one.
            m_bLooping = bLooping;
            if( bStartWithDelay )
                RestartDelayTimer();
            else 
                PlaySound();
        }

        public void Stop()
        {
            if (m_ps != null)
            {
                m_ps.StopAndDelete();
                m_ps = null;
            }

            m_delayTimer = null;
            m_iCurrentInterval = 0;
            m_state = SoundGroupPlayerState.Stopped;
        }

        public void Pause()
        {
            // A second Pause is ignored so that the saved state is not overwritten with Paused.
            // While paused, Update skips the delay timer, so a pause between sounds also freezes
            // the countdown.
            if (m_state != SoundGroupPlayerState.Paused)
            {
                m_statePrePause = m_state;
                if (m_ps != null)
                    m_ps.PauseLocal = true;
                m_state = SoundGroupPlayerState.Paused;
            }
        }

        public void Unpause()
        {
            if (m_state == SoundGroupPlayerState.Paused)
            {
                if (m_ps != null)
                    m_ps.PauseLocal = false;
                m_state = m_statePrePause;
                m_statePrePause = SoundGroupPlayerState.Invalid;
            }
        }

        public void Update(GameTime gt)
        {
            switch (m_state)
            {
                case SoundGroupPlayerState.Playing:
                    // Once the sound finishes, RestartDelayTimer deletes it and the wait for the
                    // next sound begins.
                    if (m_ps.GetState() == SoundState.Stopped)
                    {
                        RestartDelayTimer();
                    }
                    break;
                case SoundGroupPlayerState.BetweenSounds:
                    // The timer counts the frame's elapsed time, and the next sound is fetched
                    // only when the timer expires.
                    m_delayTimer.Update(gt);
                    if (m_delayTimer.IsExpired())
                    {
                        PlaySound();
                    }
                    break;
                case SoundGroupPlayerState.Stopped:
                    break;
                case SoundGroupPlayerState.Paused:
                    break;
                default:
                    OnLog("Invalid state");
                    break;
            }
            
        }

        public int MinDelay
        {
            get { return m_iMinDelay; }
            set
            {
                // Raising MinDelay above MaxDelay drags MaxDelay up with it; for example, setting
                // Min to 7000 while Max is 6000 leaves both at 7000, so the range stays valid.
                if (value > m_iMaxDelay)
                {
                    OnLog(2, "Warning: MinDelay > MaxDelay. Max set to new value");
                    m_iMaxDelay = value;                            
                }
                m_iMinDelay = value;
            }
        }

        public int MaxDelay
        {
            get { return m_iMaxDelay; }
            set
            {
                // Likewise, lowering MaxDelay below MinDelay pulls MinDelay down to match.
                if (value < m_iMinDelay)
                {
                    OnLog(2, "Warning: MinDelay > MaxDelay. Min set to new value");
                    m_iMinDelay = value;
                }
                m_iMaxDelay = value;
            }
        }

        public float MinPan
        {
            get { return m_fMinPan; }
            set
            {
                // The pan bounds follow the same rule. Both default to 0, so every sound gets pan
                // 0 unless a range is set.
                if (value > m_fMaxPan)
                {
                    OnLog(2, "Warning: MinPan > MaxPan. Max set to new value");
                    m_fMaxPan = value;
                }
                m_fMinPan = value;
            }
        }

        public float MaxPan
        {
            get { return m_fMaxPan; }
            set
            {
                if (value < m_fMinPan)
                {
                    OnLog(2, "Warning: MinPan > MaxPan. Min set to new value");
                    m_fMinPan = value;
                }
                m_fMaxPan = value;
            }
        }

        public float Volume
        {
            get { return m_fVolume; }
            set
            {
                m_fVolume = value;
                // A sound already playing gets the new volume right away, and later sounds take it
                // from the field.
                if (m_ps != null)
                {
                    m_ps.VolumeLocal = value;
                }
            }
        }

        #region Private Methods

        private void PlaySound()
        {
            // Each sound gets its own pan, drawn from the pan range.
            m_fChosenPan = RandomSource.Between(m_fMinPan, m_fMaxPan);
            // A sound still held from an earlier Start is deleted, as RestartDelayTimer does.
            if (m_ps != null)
                m_ps.StopAndDelete();
            m_ps = m_soundCollection.GetPlayableSound(m_szSoundGroup);
            m_ps.Pan = m_fChosenPan;
            m_ps.VolumeLocal = m_fVolume;
            m_ps.IsLooped = m_bLooping;
            m_ps.Play();
            // Clearing the timer and interval here marks that no wait is running while a sound
            // plays.
            m_delayTimer = null;
            m_iCurrentInterval = 0;
            m_state = SoundGroupPlayerState.Playing;
            OnLog(2, "Playing '" + m_szSoundGroup + "' at volume " + m_fVolume + " and pan " + m_fChosenPan + (m_bLooping ? " And Looping" : string.Empty));
        }

        private void RestartDelayTimer()
        {
            if (m_ps != null)
            {
                m_ps.StopAndDelete();
                m_ps = null;
            }
            // Random.Next excludes its upper bound, so with the defaults the delay is 500 to 5999
            // ms, and equal bounds give exactly that value.
            m_iCurrentInterval = m_random.Next(m_iMinDelay, m_iMaxDelay);
            m_delayTimer = new DelayTimer(m_iCurrentInterval);
            m_state = SoundGroupPlayerState.BetweenSounds;
            OnLog(2, "Between sounds. Delay " + m_iCurrentInterval + "ms");
        }

        private void OnLog(int iLogLevel, string szMessage)
        {
                // Every message goes through the callback with the collection name taken at
                // construction.
                m_logCallback(m_szSoundCollectionName, iLogLevel, szMessage);
        }
        private void OnLog(string szMessage)
        {
        }

        #endregion
    }
}
