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
        SoundState GetState1();
    }

    public delegate void DrawCallbackFunction(GameTime gameTime, string szSoundCollectionName, int iActiveSounds, int iTotalSounds);

    #region Enums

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
