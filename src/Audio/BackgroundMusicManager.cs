using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.GamerServices;

namespace EvriVia.Audio
{
    /// <summary>
    /// Handles background music (note: not sound effects) in such a way that it will be stopped when
    /// the game is alt-tabbed or deactivated otherwise, and will resume playing if the game regains control.
    /// </summary>
    public class BackgroundMusicManager : GameComponent
    {
        #region Constructors

        /// <summary>
        /// The constructor. Adds our re-acquiring-control handler (GameReclaimedMusicControl) to game.Activated,
        /// and our losing-control handler to game.Deactivated.
        /// </summary>
        /// <param name="game">A reference to the running game.Needed to hook the Activated and Deactivated events.</param>
        /// <param name="bOnlyAskOnce">Whether we should ask if the user wants background music only the first time
        /// we play a song.</param>
        public BackgroundMusicManager(Game game, bool bOnlyAskOnce)
            : base(game)
        {
            // The volume the user had set before the game plays anything, kept separately so it
            // can be handed back on deactivation even after Volume has been changed.
            m_fBackgroundMusicVolume = MediaPlayer.Volume;               // Save the volume the user set.
            m_fPreviousBackgroundMusicVolume = m_fBackgroundMusicVolume; // Restored when the game loses control.
            m_bOnlyAskOnce = bOnlyAskOnce;
            m_bAlreadyAsked = false;

            // The events start empty, so these checks always succeed here; each event gets the
            // built-in default handler.
            if (m_Event_BackgroundMusicPlaybackFailure == null)
            {
                m_Event_BackgroundMusicPlaybackFailure = Game_BackgroundMusicPlaybackFailure;
            }
            if (m_Event_BackgroundMusicNotEnabled == null)
            {
                m_Event_BackgroundMusicNotEnabled = Game_BackgroundMusicNotEnabled;
            }

            // MediaPlayer's GameHasControl property isn't valid until after the first time we play music,
            // so its state is checked again once a second in Update.
            m_bGameHasControl = MediaPlayer.GameHasControl;

            // Both handlers stay attached for the life of the game, since nothing here removes
            // them.
            game.Activated += new EventHandler<EventArgs>(GameReclaimedMusicControl);
            game.Deactivated += new EventHandler<EventArgs>(GameLostMusicControl);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Closing a message box of the XNA Guide fires the game's Deactivated event. Call this before
        /// showing such a box, so that the next deactivation does not stop the background music.
        /// </summary>
        public void IgnoreNextDeactivation()
        {
            // Only the next deactivation is skipped; GameLostMusicControl clears this flag the
            // first time it sees it.
            m_bIgnoreNextDeactivation = true;
        }


        /// <summary>
        /// Plays a song from its start, and keeps track of the song so we can restart or resume the music
        /// if the game loses and regains control.
        /// </summary>
        /// <param name="song">The song to play.</param>
        /// <param name="bSongIsRepeating">If we're starting a song from its beginning, this is how we set its looping
        /// property: true means that if the song ends it will be started over from its beginning.</param>
        public void Play(Song song, bool bSongIsRepeating)
        {
            // The song is recorded before the control check, so a song refused now can still be
            // started by Update or on activation once control comes back.
            m_songCurrent = song;
            m_bCurrentSongIsRepeating = bSongIsRepeating;

            if (m_bGameHasControl)
            {
                PlayCurrentSong();            // This checks if the current song is null or not.
            }
            else
            {
                #region When the game does not have control
                // Another program has control of the media player; we only ask the user once,
                // if OnlyAskOnce is set.
                if (m_Event_BackgroundMusicPlaybackFailure != null)
                {
                    // When OnlyAskOnce is false, the user is asked on every Play without control.
                    // When it is true, the user is asked once, and every later Play without
                    // control drops the song.
                    if (!m_bOnlyAskOnce || !m_bAlreadyAsked)
                    {
                        m_Event_BackgroundMusicPlaybackFailure(this, EventArgs.Empty);
                        m_bAlreadyAsked = true;
                    }
                    else
                    {
                        // Because of this, neither Update nor activation will start the song
                        // later.
                        m_songCurrent = null;        // Turn music off, since we already asked.
                    }
                }

                #endregion
            }
        }

        /// <summary>
        /// Stops the background music and sets the song name to null, so that if the music control is
        /// returned to the game, nothing will start again because a song was playing before.
        /// </summary>
        public void Stop()
        {
            // Clearing the song first means a later Update or activation cannot restart it. The
            // media player is only touched while the game owns it.
            m_songCurrent = null;
            if (m_bGameHasControl) { MediaPlayer.Stop(); }
        }


        /// <summary>
        /// Sets the volume of the background music (which is actually handled by the XNA media player) and
        /// also saves it, so that we can start the music at this volume, assuming the game has control when
        /// we start to play a song or resume a paused one.
        /// </summary>
        public float Volume
        {
            get
            {
                return m_fBackgroundMusicVolume;
            }
            set
            {
                m_fBackgroundMusicVolume = value;
                // Without control the value is only stored; it reaches the media player through
                // PlayCurrentSong or GameReclaimedMusicControl.
                if (m_bGameHasControl) { MediaPlayer.Volume = m_fBackgroundMusicVolume; }
            }
        }

        /// <summary>
        /// Resets the variable which is normally set to 'true' after we ask the user
        /// for permission to play background music, so that next time the user
        /// starts a song, the music manager will ask again.
        /// </summary>
        public void ResetHasAsked()
        {
            // With OnlyAskOnce set, this is the only way to get the question shown again.
            m_bAlreadyAsked = false;
        }

        /// <summary>
        /// Outputs the current song that was set when Play was called (or null, if the music isn't playing).
        /// </summary>
        public Song CurrentSong { get { return m_songCurrent; } }

        /// <summary>
        /// Once a second, checks whether the game has control of the media player, and starts, resumes
        /// or stops the music accordingly.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Elapsed seconds are summed until a full second has passed. For example, at 60 frames
            // per second, the check runs about every 60th frame.
            m_TimeSinceLastCheck += (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (m_TimeSinceLastCheck >= 1f)
            {
                // The counter is reset to zero instead of having 1 subtracted, so the leftover
                // time from overshooting is thrown away.
                m_TimeSinceLastCheck = 0f;
                // This is refreshed only here and on activation, because GameHasControl is not
                // reliable until music has been played once.
                m_bGameHasControl = MediaPlayer.GameHasControl;
                MediaState state = MediaPlayer.State;
                // While the game is deactivated the music stays stopped until it is activated again.
                if (m_bGameHasControl && !m_bDeactivated)
                {
                    if (m_songCurrent != null)
                    {
                        if (state != MediaState.Playing)
                        {
                            // A paused song is resumed where it stopped. Any other non-playing
                            // state starts the song over from its beginning, unless the song does
                            // not repeat and was playing at the last check: then it has ended, and
                            // is dropped as by Stop.
                            if (state == MediaState.Paused)
                            {
                                ResumeCurrentSong();
                            }
                            else if (m_bCurrentSongIsRepeating || !m_bGameIsPlayingMusic)
                            {
                                PlayCurrentSong();
                            }
                            else
                            {
                                m_songCurrent = null;
                            }
                        }
                    }
                    else if (state != MediaState.Stopped)
                    {
                        // With no current song, anything still playing through the game's media
                        // player is stopped, for example after Stop was called without control.
                        MediaPlayer.Stop();
                    }
                }
                // Only counts as playing when the game also owns the player, so music from another
                // program never makes IsGameMusicPlaying true.
                OnGameIsPlayingMusic(state == MediaState.Playing && m_bGameHasControl);
            }
        }

        #endregion

        #region Private variables


        /// <summary>
        /// The song being played as background music. We need a private record of this, because
        /// we stop the music when the game loses control, and restore it when the game regains control.
        /// </summary>
        Song m_songCurrent;

        /// <summary>
        /// Whether the current song starts over from its beginning when it ends.
        /// </summary>
        bool m_bCurrentSongIsRepeating;

        /// <summary>
        /// The volume the user had set when the manager was created. It is given back to the media
        /// player when the game loses control.
        /// </summary>
        private float m_fPreviousBackgroundMusicVolume;

        /// <summary>
        /// The current volume of the background music. We keep a private record of this, because we
        /// stop the music if the game loses control, and resume playback at the same volume when the
        /// game regains control.
        /// </summary>
        float m_fBackgroundMusicVolume;

        /// <summary>
        /// Whether we should ask if the user wants background music only the first time we play a song.
        /// </summary>
        bool m_bOnlyAskOnce;

        /// <summary>
        /// Whether we've already asked if the user wants background music.
        /// </summary>
        bool m_bAlreadyAsked;

        /// <summary>
        /// Stopwatch for checking up on the background music status once a second.
        /// </summary>
        float m_TimeSinceLastCheck = 0f;

        /// <summary>
        /// Whether the game still has control, or not (i.e. the player alt-tabbed to another program, or for some other
        /// reason the Deactivated event is fired.
        /// </summary>
        bool m_bGameHasControl;

        /// <summary>
        /// Events for handling the case in which the game tries to play background music, can't because it doesn't have control,
        /// and then fires a 'failure' event to notify the containing class about that.
        /// </summary>
        private event System.EventHandler<System.EventArgs> m_Event_BackgroundMusicPlaybackFailure;
        private event System.EventHandler<System.EventArgs> m_Event_BackgroundMusicNotEnabled;

        /// <summary>
        /// True if, at the last check, the game had control of the media player and the music was playing.
        /// </summary>
        bool m_bGameIsPlayingMusic;

        /// <summary>
        /// Track if the game is playing music or not for UI queries.
        /// </summary>
        public bool IsGameMusicPlaying { get { return m_bGameIsPlayingMusic; } }

        /// <summary>
        /// This is only updated by the once-a-second check in Update, so the value can be up to a
        /// second out of date.
        /// </summary>
        void OnGameIsPlayingMusic( bool bValue ) { m_bGameIsPlayingMusic = bValue; }

        #endregion

        #region Methods

        #region Methods to play or resume playing background music
        /// <summary>
        /// Starts the current song from its beginning. If the media player refuses, the song is dropped
        /// and the 'not enabled' event is fired.
        /// </summary>
        void PlayCurrentSong()
        {
            // Play, Update and activation can all reach this with no song, and then nothing
            // happens.
            if (m_songCurrent == null) { return; }
            try
            {
                // Volume and looping are applied before Play, so the song starts at the saved
                // settings.
                MediaPlayer.Volume = m_fBackgroundMusicVolume;
                MediaPlayer.IsRepeating = m_bCurrentSongIsRepeating;
                MediaPlayer.Play(m_songCurrent);
            }
            catch (InvalidOperationException)
            {
                // The song is dropped so the once-a-second check does not keep retrying and firing
                // the event every second.
                m_songCurrent = null;
                if (m_Event_BackgroundMusicNotEnabled != null)
                {
                    m_Event_BackgroundMusicNotEnabled(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Resumes the paused song. If the media player refuses, the song is dropped and the
        /// 'not enabled' event is fired.
        /// </summary>
        void ResumeCurrentSong()
        {
            try
            {
                MediaPlayer.Resume();
            }
            catch (InvalidOperationException)
            {
                // Dropping the song here has the same effect as in PlayCurrentSong: Update will
                // not try again.
                m_songCurrent = null;
                if (m_Event_BackgroundMusicNotEnabled != null)
                {
                    m_Event_BackgroundMusicNotEnabled(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The game fires this event when it is activated. If it has control of the media player,
        /// the volume is restored and the current song is started again.
        /// </summary>
        void GameReclaimedMusicControl(object whatever, EventArgs nothing)
        {
            m_bDeactivated = false;
            // Activation does not prove the game owns the media player, so control is read again.
            m_bGameHasControl = MediaPlayer.GameHasControl;
            if (m_bGameHasControl)
            {
                // Undoes the volume that GameLostMusicControl handed back to the user.
                MediaPlayer.Volume = m_fBackgroundMusicVolume;  // Restore the volume.
                MediaPlayer.IsRepeating = m_bCurrentSongIsRepeating;

                // A song that is already playing is left alone, so an activation does not restart
                // it.
                if ((m_songCurrent != null) && (MediaPlayer.State != MediaState.Playing))
                {
                    PlayCurrentSong();
                }
            }
		}
        #endregion
        #region Event handlers



        /// <summary>
        /// On losing control, gives the media player back the user's original volume and stops the background music.
        /// </summary>
        void GameLostMusicControl(object whatever, EventArgs nothing)
        {
            if (m_bIgnoreNextDeactivation)      // The game set this to true before it popped up a Guide box,
            {                                   // or something similar that had the effect of de-activating it
                m_bIgnoreNextDeactivation = false;  // without freeing the MediaPlayer or allowing other
                return;                         // programs to gain control of it.
            }
            m_bDeactivated = true;

            // Rather than just passively assuming the other program has control,
            // check the game's MediaPlayer.
            if (MediaPlayer.GameHasControl)
            {
                // The user's volume is put back before the player is released, so the other
                // program does not inherit the game's music volume.
                MediaPlayer.Volume = m_fPreviousBackgroundMusicVolume;
                MediaPlayer.Stop();
            }
        }

        /// <summary>
        /// Called when the user closed the background music question. The first button stops the music of
        /// the other program, so that ours can play; otherwise our song is dropped.
        /// </summary>
        void BackgroundMusicQueryClosed(IAsyncResult result)
        {
            // The result is null when the box was dismissed without choosing a button; that case
            // drops the song, the same as the second button.
            int? iButton = Guide.EndShowMessageBox(result);
            if (iButton.HasValue && iButton.Value == 0)
            {
                // Stopping the other program's music is enough here; the kept song is started by
                // the next once-a-second check in Update.
                MediaPlayer.Stop();
                return;
            }
            m_songCurrent = null;
        }

        /// <summary>
        /// Default handler for the playback failure: asks the user whether the game may take over the music.
        /// </summary>
        void Game_BackgroundMusicPlaybackFailure(object sender, EventArgs e)
        {
            string szTitle = "";
            string szText = "";
            string[] aszButtons = new string[2];
            aszButtons[0] = "";
            aszButtons[1] = "";
            // The first button is the default. The callback runs when the box is closed, not
            // during this call.
            Guide.BeginShowMessageBox(szTitle, szText, aszButtons, 0, MessageBoxIcon.None, new AsyncCallback(BackgroundMusicQueryClosed), null);
        }

        /// <summary>
        /// Default handler for a song the media player refused to play: tells the user.
        /// </summary>
        static void Game_BackgroundMusicNotEnabled(object sender, EventArgs e)
        {
            string szTitle = "";
            string szText = "";
            string[] aszButtons = new string[1];
            aszButtons[0] = "";
            Guide.BeginShowMessageBox(szTitle, szText, aszButtons, 0, MessageBoxIcon.None, null, null);
        }


        #endregion

        bool m_bIgnoreNextDeactivation;

        /// <summary>
        /// Set by a deactivation that was not ignored, cleared on activation.
        /// </summary>
        bool m_bDeactivated;

        #endregion
    }
}
