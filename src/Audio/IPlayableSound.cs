using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using System;

namespace EvriVia.Audio
{
    #region Service
    /// <summary>
    /// Receives the collection name, a numeric level (the player logs at level 2) and the message
    /// text.
    /// </summary>
    public delegate void LogCallbackFunction(string szSoundCollectionName, int iLogLevel, string szMessage);
    #endregion

    /// <summary>
    /// A sound instance the player controls; the Local properties are set per instance, and
    /// PauseLocal is toggled by the player's Pause and Unpause.
    /// </summary>
    public interface IPlayableSound 
    {
        void Play();
        void Stop();
        void StopAndDelete();
        float Pan { get; set; }
        float PitchLocal { get; set; }
        float VolumeLocal { get; set; }
        bool PauseLocal { get; set; }
        bool IsLooped { get; set; }
        SoundState GetState();
    }

    /// <summary>
    /// The collection's side of a sound instance: the collection-wide settings it pushes onto each
    /// instance, and the per-frame upkeep that tells when an instance may leave the collection.
    /// </summary>
    public interface IAudioControl
    {
        /// <summary>Global pitch, from the collection's TimingFactor.</summary>
        void SetPitchGlobal(float fGlobalPitch);
        /// <summary>True mutes the instance if it is in the Music category.</summary>
        void SetMuteMusic(bool bMuteMusic);
        /// <summary>Global volume.</summary>
        void SetVolumeGlobal(float fGlobalVolume);
        /// <summary>Global (forced) pause.</summary>
        void SetForcedPause(bool bPaused);
        /// <summary>Turns the instance's debug spew on or off.</summary>
        void SetLogSpam(bool bLogSpam);
        void Stop();
        /// <summary>Disposes a finished instance and sets its removal request.</summary>
        void Update();
        bool IsPlaying();
        PlaybackState GetPlaybackState();
        int GetReferenceId();
        /// <summary>Stops and disposes the underlying instance.</summary>
        void Release();
        /// <summary>True for a play-and-forget sound, removed once it has played.</summary>
        bool IsOneShot();
    }

    public delegate void DrawCallbackFunction(GameTime gameTime, string szSoundCollectionName, int iActiveSounds, int iTotalSounds);

    #region Enums

    /// <summary>
    /// An instance's removal request: RequestedIncludingGlobalizedEmitter means the instance leaves
    /// the collection.
    /// </summary>
    public enum PlaybackState
    {
        None,
        RequestedInstanceOnly,
        RequestedIncludingGlobalizedEmitter
    }

    public enum SoundCategory
    {
        SoundEffect,
        Music
    }

    /// <summary>
    /// Invalid is only used as the saved pre-pause state when no pause is pending.
    /// </summary>
    public enum SoundGroupPlayerState
    {
        Stopped,
        Playing,
        Paused,
        BetweenSounds,
        Invalid
    }

    #endregion
}

public enum SoundGroupPlayType
{
    Ordered,
    OrderedFromRandom,
    Random,
    RandomNoImmediateRepeats,
    Shuffle
}
