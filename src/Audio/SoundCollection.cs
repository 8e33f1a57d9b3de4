using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace EvriVia.Audio
{
    /// <summary>
    /// One sound name paired with an integer weight.
    /// </summary>
    public struct NameAndWeight
    {
        public string szSoundName;
        public int iWeight;
        public NameAndWeight(string p_szSoundName, int p_iWeight)
        {
            this.szSoundName = p_szSoundName;
            this.iWeight = p_iWeight;
        }
    }

    /// <summary>
    /// A set of named sound groups, together with the playable instances made from them. It is
    /// updated and drawn as a game component.
    /// </summary>
    public class SoundCollection : Microsoft.Xna.Framework.DrawableGameComponent
    {
        protected ContentManager m_Content;               // Handles for the Content Pipeline game engine.

        #region Private fields

        /// <summary>
        /// Groups are looked up in this list by a linear, case-insensitive name search.
        /// </summary>
        private List<SoundGroup> m_SoundGroups = new List<SoundGroup>();

        /// <summary>
        /// Stores every possible sound in this collection, using Dictionary, which
        /// is a .NET HashTable-like data structure.
        /// </summary>
        private Dictionary<string, SoundEffectRecord> m_Sounds = new Dictionary<string, SoundEffectRecord>( StringComparer.OrdinalIgnoreCase );

        /// <summary>
        /// Contains actual playable sounds (instances) - sounds that are currently playing or about to play.
        /// </summary>
        private Dictionary<int, IAudioControl> m_PlayableSounds = new Dictionary<int, IAudioControl>();


        /// <summary>
        /// The number of the next (new) playable sound we create to keep track of the next sound that is played,
        /// and the key to set for its entry in the PlayableSounds Dictionary.
        /// </summary>
        private int m_iNextPlayableSoundIndex = 0;

        /// <summary>
        /// Volume that's applied to all of the sounds in the SoundCollection.
        /// </summary>
        private float m_fGlobalVolume = 1.0f;

        /// <summary>
        /// Whether we'll pause playback of ALL sounds with this collection.
        /// </summary>
        private bool m_bPaused = false;
        /// <summary>
        /// When true, every playable sound is held in the state given by SetMuteMusic(true), whatever
        /// the audio state reports.
        /// </summary>
        private bool m_bAlwaysMuteMusic = false;
        /// <summary>
        /// Holds the music-enabled state last applied to the sounds. It starts as true so the first
        /// refresh pushes the real state whenever music is off.
        /// </summary>
        private bool m_bMusicEnabled = true;
        /// <summary>
        /// Number of sounds active (playing) with this collection.
        /// </summary>
        private int m_iActiveSounds = 0;

        /// <summary>
        /// To remove entries from the Dictionary. We push the keys into this list (which
        /// can be ripped apart as we enumerate its elements, unlike the Dictionary) and
        /// then pull them out and remove the entries from the Dictionary afterwards.
        /// </summary>
        private List<int> m_RemoveLater = new List<int>();

        /// <summary>
        /// A multiplier that can be used to alter the effective speed of all sound instances.
        /// This is what the TimingFactor property gets and sets.
        /// </summary>
        private float m_fTimingFactor = 1.0f;

        /// <summary>
        /// Guards the playable sounds.
        /// </summary>
        protected object m_Lock = new object();

        /// <summary>
        /// Shared by all collections, as is the counter text height below; setting
        /// CounterTextHeight on one collection changes it for every collection.
        /// </summary>
        private static AudioState s_AudioState = new AudioState();
        private static float s_fDefaultCounterTextHeight = 5.0f;
        private static float s_fCounterTextHeight = DefaultCounterTextHeight;

        public static float DefaultCounterTextHeight { get { return s_fDefaultCounterTextHeight; } }
        public float CounterTextHeight
        {
            get { return s_fCounterTextHeight; }
            set { s_fCounterTextHeight = value; }
        }


        bool m_bPauseDebugSpew = false;
        public bool PauseDebugSpew
        {
            get { return m_bPauseDebugSpew; }
            set { m_bPauseDebugSpew = value; }
        }

        /// <summary>
        /// Set once all resources have been released; Update and Draw do nothing afterwards.
        /// </summary>
        bool m_IsReleased = false;
        #endregion

        /// <summary>
        /// Used as the label in log and draw callbacks.
        /// </summary>
        string m_name;

        /// <summary>
        /// Constructor. Used internally to create a SoundCollection object.
        /// </summary>
        /// <param name="game">The running game whose Draw function should "contain" this
        /// DrawableGameComponent.</param>
        public SoundCollection(ContentManager content, Game game)
            : this(content, game, "no soundbank name given" )
        {}
        public SoundCollection(ContentManager content, Game game, string szName)
            : base(game)
        {
            m_Content = content;
            m_name = szName;
            m_bMusicEnabled = true;

            // Runs while there are no playable sounds yet, so it only records the current music
            // state.
            RefreshMusicMuting();                
        }

                    /// <summary>
                    /// Passed to each new sound instance, and used by LogComponent in debug builds.
                    /// </summary>
                    LogCallbackFunction m_funcLoggingCallback;
        /// <summary>
        /// OPTIONAL callbacks. Its signature must match the LogCallbackFunction delegate.
        /// Allows you to send events to your own game.
        /// </summary>
        public LogCallbackFunction LogCallback { get { return m_funcLoggingCallback; } set { m_funcLoggingCallback = value; } }
                    DrawCallbackFunction m_funcDrawCallback;
        /// <summary>
        /// Called during the Draw method with the collection's name and its sound counts.
        /// </summary>
        public DrawCallbackFunction DrawCallback { get { return m_funcDrawCallback; } set { m_funcDrawCallback = value; } }

		public string Name 
		{
			get { return m_name; }
		}
        

        #region Public methods

        #region PlayOnce methods, to play and forget a sound effect

        /// <summary>
        /// Allows you to do a quick "Play and forget" play of a sound group. This method creates
        /// an instance of the sound group, plays it, and lets it be destroyed. It does NOT return a
        /// reference to the playable sound.
        /// </summary>
        /// <param name="szGroupName">The group name.</param>
        public void PlayOnce(string szGroupName, float? p_fVolume, float? p_fPitch)
        {
            // GetInformationForNextSound throws NullReferenceException for an unknown group,
            // because the group lookup returns null.
            string szName;
            float fVolume;
            GetInformationForNextSound(szGroupName, out szName, out fVolume);

            // An explicit volume replaces the group's DefaultVolume. A missing pitch means 0,
            // which is no change.
            if (p_fVolume != null) { fVolume = (float)p_fVolume; }
            float fPitch;
            if (p_fPitch != null) { fPitch = (float)p_fPitch; }
            else { fPitch = 0f; }
            PlaySoundOnce(szName, fVolume, fPitch);

        }

        /// <summary>
        /// Allows you to do a quick "Play and forget" play of a sound group. This method creates
        /// an instance of the sound group, plays it, and lets it be destroyed. It does NOT return a
        /// reference to the playable sound.
        /// </summary>
        /// <param name="szGroupName">The group name.</param>
        public void PlayOnce(string szGroupName)
        {
            PlayOnce(szGroupName, null, null);
        }

        /// <summary>
        /// Allows you to do a quick "Play and forget" play of a sound group. This method creates
        /// an instance of the sound group, plays it, and lets it be destroyed. It does NOT return a
        /// reference to the playable sound.
        /// </summary>
        /// <param name="szGroupName">The group name.</param>
        public void PlayOnce(string szGroupName, float fVolume)
        {
            PlayOnce(szGroupName, fVolume, null);
        }

        private void PlaySoundOnce(string szContentName, float fVolume, float fPitch)
        {
            // GetSound returns null for an unknown name, and that null is passed on to the
            // instance factory as it is.
            SoundEffectRecord SND = GetSound(szContentName);
            PlaySoundOnce(SND, szContentName, fVolume, fPitch);
        }

        private IPlayableSound AddPlayableSound(string szContentName, float fVolume)
        {
            SoundEffectRecord SND = GetSound(szContentName);
            return AddPlayableSound(SND, szContentName, fVolume);
        }
        #endregion

        /// <summary>
        /// Gets the duration of a song or sound group.
        /// </summary>
        /// <param name="szGroupName">The group name.</param>
        /// <returns>The duration of the next song in the group (if this changes multiple times
        /// while the song is being turned into an IPlayableSound, you can't trust that the object
        /// is the same song as the song whose duration was given, so using this method may be a bad
        /// idea in such a context).</returns>
        public TimeSpan GetDuration( string szGroupName )
        {
            // Reading the name advances the group's selection, so the next play may use a
            // different sound than the one measured here.
            SoundGroup SG = GetSoundGroup( szGroupName );
            string szName = SG.GetNextFriendlyName();
            SoundEffectRecord sr = GetSound( szName );
            // An unknown group makes SG null, and a missing sound makes sr null; either one throws
            // here.
            return sr.Effect.Duration;
        }


        /// <summary>
        /// Returns a reference to a sound that can be placed under the control of the game, which
        /// has methods allowing you to Play, Stop, Pause, and Resume the contained songs, as well
        /// as setting volume/pitch and other properties.
        /// </summary>
        /// <param name="szGroupName">The group name.</param>
        /// <returns>Returns the sound group as a playable sound.</returns>
        public IPlayableSound GetPlayableSound(string szGroupName)
        {
            string szName;
            float fVolume;
            GetInformationForNextSound(szGroupName, out szName, out fVolume);
            return AddPlayableSound(szName, fVolume);
        }

        /// <summary>
        /// Run-time switches the playback mode of a sound group.
        /// </summary>
        /// <param name="szGroupName">The group name.</param>
        /// <param name="playType">How the sound group picks the next song to play when you do GetPlayableSound.</param>
        public void SetPlayType(string szGroupName, SoundGroupPlayType playType)
        {
            // An unknown group gives null, and this throws.
            SoundGroup SG = GetSoundGroup(szGroupName);
            SG.SetPlayType(playType);
        }

        public void SetDefaultVolume( string szGroupName, float fVolume )
        {
            SoundGroup SG = GetSoundGroup(szGroupName);
            SG.DefaultVolume = fVolume;
        }
        #region Public properties

        /// <summary>
        /// Changes are applied at once to every existing instance. New instances get the value in
        /// AddPlayableSound.
        /// </summary>
        public float TimingFactor
        {
            get { return m_fTimingFactor; }
            set
            {
                m_fTimingFactor = value;
                // For example, a factor of 2 gives 1, 0.5 gives -1, and 8 is clamped to 1. A
                // factor of 0 or less gives -Infinity or NaN before the clamp.
                float fPitch = GetMultiplicativePitchFromTimingFactor( m_fTimingFactor );
                foreach ( IAudioControl ps in m_PlayableSounds.Values ) { ps.SetPitchGlobal( fPitch ); }
            }
        }

        public float VolumeGlobal
        {
            get { return m_fGlobalVolume; }
            set
            {
                // These loops run without taking m_Lock, unlike Update.
                foreach ( IAudioControl ps in m_PlayableSounds.Values ) { ps.SetVolumeGlobal( value ); }
                m_fGlobalVolume = value;
            }
        }

        public bool PauseGlobal
        {
            get { return m_bPaused; }
            set
            {
                foreach ( IAudioControl ps in m_PlayableSounds.Values ) { ps.SetForcedPause( value ); }
                m_bPaused = value;
            }
        }

        public bool AlwaysMuteMusic
        {
            set
            {
                m_bAlwaysMuteMusic = value;
                RefreshMusicMuting();
            }
        }

        /// <summary>
        /// Pushes the global music-enabled state onto the sound instances, but only when that state
        /// has changed since the last time, unless AlwaysMuteMusic is set.
        /// </summary>
        void RefreshMusicMuting()
        {
            bool bPlayingMusic = s_AudioState.IsMusicEnabled();

            // While AlwaysMuteMusic is set, m_bMusicEnabled records music as off, the state the
            // sounds are held in, so clearing it later applies the real state when music is on.
            if ( m_bAlwaysMuteMusic )
            {
                foreach ( IAudioControl ps in m_PlayableSounds.Values )
                {
                    ps.SetMuteMusic( true );
                }
                m_bMusicEnabled = false;
            }
            else if ( bPlayingMusic != m_bMusicEnabled )
            {
                foreach ( IAudioControl ps in m_PlayableSounds.Values )
                {
                    ps.SetMuteMusic( !bPlayingMusic );
                }
                m_bMusicEnabled = bPlayingMusic;
            }
        }

        /// <summary>
        /// The number of active sounds (sounds being played).
        /// </summary>
        public int ActiveSounds { get { return m_iActiveSounds; } }

        /// <summary>
        /// The total number of created playable sounds.
        /// </summary>
        public int TotalSounds { get { return m_PlayableSounds.Count; } }

        #endregion

        #region Methods to do the actual loading of a sound

        /// <summary>
        /// Loads a sound and stores it under its unique name, unless a sound with that name is already stored.
        /// </summary>
        /// <param name="szName">The unique name for the sound to be added to the collection.</param>
        /// <param name="szInternalName">The content name the sound is loaded from.</param>
        void LoadSound(string szName, string szInternalName, SoundCategory soundCategory) 
        {

            // Changes spaces in the name to underscores, the same way GetSound changes them, so
            // stored keys and lookups match. The content name is loaded as it is given.
            string szName_Spaces_to_Underscores =  szName.Replace( ' ', '_' );

            // A duplicate name is skipped, and the first sound loaded under that name is kept
            // along with its category.
            if( m_Sounds.ContainsKey( szName_Spaces_to_Underscores ) == false ) // The sound isn't already stored.
            {
                SoundEffect sound = m_Content.Load<SoundEffect>( szInternalName );
    			// The sound keeps the name with its spaces, while the dictionary key uses
    			// underscores.
    			sound.Name = szName;
                m_Sounds.Add(szName_Spaces_to_Underscores, new SoundEffectRecord( sound, soundCategory ) );
            }
        }

        /// <summary>
        /// Adds a sound to a group, creating the group if it doesn't exist yet.
        /// </summary>
        public void Add(string szGroupName, string szContentName, SoundCategory soundCategory )
        {
            // GetSoundGroup returns null if the group doesn't exist yet.
            SoundGroup SG = GetSoundGroup( szGroupName );
            {
                // The new group is added to the list before its first sound, so the group exists
                // even if the load below throws.
                if (SG == null)
                {
                    SG = new SoundGroup( szGroupName );
                    m_SoundGroups.Add( SG );
                }
            }
            // Only the file name without its extension is used. For example, group "Hit" and
            // content "fx/Hit 1.wav" give "Hit__Hit_1".
            string szName = GetUniqueGroupPlusSoundName(szGroupName, szContentName);

            // The name is added to the group before loading, so a duplicate may still be listed
            // twice in the group while being stored only once.
            SG.Add(szName);
            LoadSound( szName, szContentName, soundCategory );
        }
        public void Add(string szGroupName, string szContentName) 
        {
            Add(szGroupName, szContentName, SoundCategory.SoundEffect);
        }


        /// <summary>
        /// Adds a sound to a group and sets the group's default volume.
        /// </summary>
        /// <param name="szGroupName">The unique group name for the sounds to be added to the collection.</param>
        /// <param name="fDefaultVolume">The volume that will be set on all of the sounds in the group ("DefaultVolume").</param>
        public void Add( string szGroupName, string szContentName, float fDefaultVolume, SoundCategory soundCategory )
        {
            Add( szGroupName, szContentName, soundCategory );
            // DefaultVolume belongs to the whole group, so the last Add with a volume decides it
            // for every sound in the group.
            SetDefaultVolume( szGroupName, fDefaultVolume );
        }
        public void Add(string szGroupName, string szContentName, float fDefaultVolume)
        {
            Add( szGroupName, szContentName, fDefaultVolume, SoundCategory.SoundEffect );
        }

        public void AddMultiple(string szGroupName, string szContentNameBase, int iFirst, int iLast, SoundGroupPlayType soundGroupPlayType, SoundCategory soundCategory)
        {
            for( int i = iFirst; i <= iLast; i++ )
            {
                // The number is padded to two digits. For example, base "step" and i = 3 give
                // "step03"; i = 100 gives "step100".
                string szContentName = szContentNameBase + i.ToString("00");
                Add( szGroupName, szContentName, soundCategory );
            }
            // Applied once after all the sounds are added. An empty range (iFirst > iLast) adds
            // nothing, and this throws if the group does not exist yet.
            SetPlayType( szGroupName, soundGroupPlayType );
        }
        public void AddMultiple(string szGroupName, string szContentNameBase, int iFirst, int iLast, SoundCategory soundCategory)
        {
            AddMultiple( szGroupName, szContentNameBase, iFirst, iLast, SoundGroupPlayType.Shuffle, soundCategory );
        }
        public void AddMultiple(string szGroupName, string szContentNameBase, int iFirst, int iLast, SoundGroupPlayType soundGroupPlayType)
        {
            // This first sets Shuffle, and the line below then overrides it.
            AddMultiple( szGroupName, szContentNameBase, iFirst, iLast, SoundCategory.SoundEffect );
            SetPlayType( szGroupName, soundGroupPlayType );
        }
        public void AddMultiple(string szGroupName, string szContentNameBase, int iFirst, int iLast)
        {
            AddMultiple( szGroupName, szContentNameBase, iFirst, iLast, SoundGroupPlayType.Shuffle );
        }

        /// <summary>
        /// Does the SoundCollection already contain this sound?
        /// </summary>
        /// <returns>True if it exists, false if not.</returns>
        public bool Exists(string szGroupName, string szContentName)
        {
            string szName = GetUniqueGroupPlusSoundName(szGroupName, szContentName);
                    // Compares against the dictionary key, which is case-insensitive.
                    return m_Sounds.ContainsKey( szName );
        }
        /// <summary>
        /// Does the SoundCollection already contain this sound group?
        /// </summary>
        /// <returns>True if it exists, false if not.</returns>
        public bool GroupExists(string szGroupName)
        {
            return( GetSoundGroup( szGroupName ) != null );
        }
        #endregion
        #region Component overrides

        /// <summary>
        /// Executes the per-frame behavior of the DrawableGameComponent.
        /// </summary>
        /// <param name="gameTime">The running game's timing information.</param>
        public override void Update(GameTime gameTime)
        {
            // After ReleaseAllResources, no instance is updated or removed again.
            if ( m_IsReleased ) { return; }        // If we've released everything, then just return.

            m_RemoveLater.Clear();             // Sounds that aren't playing anymore will be added to this list as we iterate.

            base.Update(gameTime);

            lock (m_Lock)
            {
                // Refreshed every frame, so a change of the global music setting reaches the
                // sounds within one frame.
                RefreshMusicMuting();
                int iActiveCount = 0;
                foreach (IAudioControl ips in m_PlayableSounds.Values)
                {
                    ips.Update();

                    if ( ips.IsPlaying() ) { iActiveCount++; }

                    if ( ips.GetPlaybackState() == PlaybackState.RequestedIncludingGlobalizedEmitter )
                    {
                        // Removal is put off until the loop finishes, because a Dictionary cannot
                        // be changed while it is being enumerated.
                        m_RemoveLater.Add( ips.GetReferenceId() );
                    }

                }


                // This one prevents us from removing the dictionary entry while we're using
                // it in the above loop.
                foreach (int i in m_RemoveLater)
                {
                    m_PlayableSounds.Remove( i );
                }

                // Counted while iterating, before the stopped sounds are removed.
                m_iActiveSounds = iActiveCount;
            }

        }
        
        public override void Draw(GameTime gameTime)
        {
            if ( m_IsReleased ) { return; }        // If we've released everything, then just return.

            base.Draw(gameTime);

            if (m_funcDrawCallback != null)
                m_funcDrawCallback(gameTime, m_name, this.ActiveSounds, this.TotalSounds);
            
        }

        /// <summary>
        /// Releases every playable sound of the collection. Afterwards Update and Draw do nothing.
        /// </summary>
        /// <remarks>
        /// Any further attempts to use the SoundCollection would probably result in problems.
        /// </remarks>
        public void ReleaseAllResources()
        {
            lock ( m_Lock )
            {
                foreach (IAudioControl ps in m_PlayableSounds.Values)
                {
                    ps.Release();
                }

                // The instances stay in the dictionary after release; this flag is the only thing
                // that stops further use of them.
                m_IsReleased = true;
            }
        }

        public void StopOneShotSounds()
        {
            lock ( m_Lock )
            {
                foreach (IAudioControl ps in m_PlayableSounds.Values)
                {
                    if ( ps.IsOneShot() ) { ps.Stop(); }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion
        #endregion

        #region Private member functions

        /// <summary>
        /// Gets a sound group using its "friendly name" (NOT including the added
        /// "__#" or the group name).
        /// </summary>
        /// <param name="szName">The sound group's name</param>
        /// <returns>A reference to the sound group, or null if it wasn't found.</returns>
        private SoundGroup GetSoundGroup( string szName )
        {
            foreach( SoundGroup sg in m_SoundGroups )
            {
                // Matching ignores case, the same as the sound dictionary.
                if ( string.Compare( sg.Name, szName, StringComparison.OrdinalIgnoreCase ) == 0 )
                    return sg;
            }
            return null;
        }

        private string GetUniqueGroupPlusSoundName(string szGroupName, string szContentName)
        {
            string szBoth = string.Concat( szGroupName, "__", Path.GetFileNameWithoutExtension( szContentName ) );
            return szBoth.Replace(' ', '_');
        }

        private void GetInformationForNextSound(string szGroupName, out string szName, out float fVolume)
        {
            SoundGroup sg = GetSoundGroup(szGroupName);
            szName = sg.GetNextFriendlyName();
            fVolume = sg.DefaultVolume;
        }
        
        /// <summary>
        /// Given a timing factor, gets its base-2 logarithm clamped to [-1, 1], so it can be used as a pitch adjustment.
        /// </summary>
        private static float GetMultiplicativePitchFromTimingFactor( float fTimingFactor )
        {
            // Math.Log(x, 2) is the base-2 logarithm. For example, 1 gives 0, so the default
            // timing factor leaves pitch unchanged.
            float fAdjustment = (float)( Math.Log( fTimingFactor, 2d ) );
            return MathHelper.Clamp( fAdjustment, -1f, 1f );
        }

        /// <summary>
        /// Gets a sound by its name.
        /// </summary>
        /// <param name="szContentName">The name given to the sound when it was added.</param>
        /// <returns>A sound record or null if it wasn't found.</returns>
        private SoundEffectRecord GetSound(string szContentName)
        {
            SoundEffectRecord retVal;
            string szName_SpacesUnderscores =  szContentName.Replace( ' ', '_' );
            // When the key is missing, TryGetValue sets retVal to the type's default value.
            m_Sounds.TryGetValue( szName_SpacesUnderscores, out retVal );
            return retVal;
        }

        /// <summary>
        /// Creates a playable sound that is deleted after playback, and plays it at the given volume and pitch.
        /// </summary>
        private void PlaySoundOnce(SoundEffectRecord soundRecord, string szName, float fVolume, float fPitch)
        {
            // The name given here is the stored key with underscores, and the
            // delete-after-playback flag is true.
            IPlayableSound ips = AddPlayableSound( soundRecord, true, szName );
            ips.VolumeLocal = fVolume;
            ips.PitchLocal = fPitch;
            ips.Play();
        }

        /// <summary>
        /// Creates a playable sound that stays under the control of the game.
        /// </summary>
        private IPlayableSound AddPlayableSound(SoundEffectRecord soundRecord, string szName, float fVolume)
        {
            IPlayableSound ips = AddPlayableSound( soundRecord, false, szName );
            ips.VolumeLocal = fVolume;
            return ips;
        }

        /// <summary>
        /// Instantiate a low-level sound instance and create the IPlayableSound object
        /// that the game uses for this type of thing.
        /// </summary>
        private IPlayableSound AddPlayableSound(SoundEffectRecord soundRecord, bool bDeleteAfterPlaybackIsDone, string szName)
        {
            IPlayableSound ret;
            IAudioControl ps;
            lock (m_Lock)
            {
                // The dictionary key and the id passed to the factory are the same value. Update
                // removes by GetReferenceId, so the two must stay equal.
                PlayableSound.Create( soundRecord, m_iNextPlayableSoundIndex, bDeleteAfterPlaybackIsDone, szName, m_funcLoggingCallback, out ret, out ps );

                // Set its globals before it is stored.
                ps.SetVolumeGlobal( this.VolumeGlobal );
                ps.SetForcedPause( this.PauseGlobal );
                // This follows the same rule as RefreshMusicMuting, using the last applied music
                // state.
                if ( m_bAlwaysMuteMusic ) { ps.SetMuteMusic( true ); }
                else { ps.SetMuteMusic( !m_bMusicEnabled ); }
                ps.SetLogSpam( m_bPauseDebugSpew );
                m_PlayableSounds.Add(m_iNextPlayableSoundIndex, ps);
                ps.SetPitchGlobal( GetMultiplicativePitchFromTimingFactor( m_fTimingFactor ) );
                // The counter only ever increases, so ids stay unique even after instances are
                // removed.
                m_iNextPlayableSoundIndex++;

                            // Logged after the increment, so the id reported is the one before
                            // it, the key the instance is stored under.
                            LogComponent( m_iNextPlayableSoundIndex - 1, szName );
            }
            return ret;
        }

        /// <summary>
        /// In non-DEBUG builds, calls to this method, and the evaluation of their arguments, are
        /// removed entirely.
        /// </summary>
        [System.Diagnostics.Conditional( "DEBUG" )]
        private void LogComponent( int iRefId, string szPath )
        {
            if ( m_funcLoggingCallback != null )
            {
                m_funcLoggingCallback( m_name, iRefId, szPath );
            }
        }

        #endregion
    }
}
