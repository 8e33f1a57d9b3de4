/*
 * Audio helpers for an XNA game. ThrottledValue caches a value and recomputes it at most once per
 * wall-clock interval, and AudioState uses it to poll whether the game controls the media player.
 * PlayableSound wraps a SoundEffect, creates its SoundEffectInstance only when needed, and keeps
 * volume, pitch, pan and loop settings in fields so they can be applied whenever a new instance
 * appears. Its two pause layers (local and forced) feed GetState, and its removalRequest tells the
 * owner what to remove after Update. DelayTimer counts game time, while PausableStopwatch counts
 * wall-clock time minus paused spans.
 */
using EvriVia.Audio;

/// <summary>
/// Subclasses write CachedValue in OnRefresh. Get returns that cache and calls OnRefresh only on
/// the first call or once checkPeriod has passed since the last refresh.
/// </summary>
internal abstract class ThrottledValue<T>
{
    /// <summary>
    /// Stays false until the first Get or ForceRefresh, so the first Get always refreshes whatever
    /// the period.
    /// </summary>
    private bool init = false;
    private System.TimeSpan lastCheckTime;
    protected T CachedValue;
    protected abstract void OnRefresh();
    /// <summary>
    /// Worked example with the one-second default: calls to Get at 0.0 s, 0.4 s and 1.1 s refresh
    /// at 0.0 s and 1.1 s, while the 0.4 s call returns the cached value.
    /// </summary>
    private System.TimeSpan checkPeriod = System.TimeSpan.FromSeconds(1d);

    protected ThrottledValue()
    {
    }

    public T Get()
    {
        // Uses wall-clock ticks, not game time, so the period keeps running while the game is
        // paused.
        var currentTime = new System.TimeSpan(System.DateTime.UtcNow.Ticks);
        bool doCreate = false;
        if (!init)
        {
            doCreate = true;
            init = true;
        }
        else // check period
        {
            // The test is >=, so a call exactly one period later refreshes. lastCheckTime moves
            // only on refresh, so the period counts from the last refresh rather than from the
            // last call.
            if (currentTime - lastCheckTime >= checkPeriod)
                doCreate = true;
        }
        if (doCreate)
        {
            OnRefresh();
            // Stores the time taken before OnRefresh ran, so a slow refresh does not push back the
            // next one.
            lastCheckTime = currentTime;
        }
        return CachedValue;
    }

    /// <summary>
    /// Refreshes at once and restarts the period, so a Get within checkPeriod after this returns
    /// the value computed here.
    /// </summary>
    public void ForceRefresh()
    {
        var currentTime = new System.TimeSpan(System.DateTime.UtcNow.Ticks);
        init = true;
        lastCheckTime = currentTime;
        OnRefresh();
    }

    public System.TimeSpan GetRefreshInterval()
    {
        return checkPeriod;
    }

    /// <summary>
    /// Applies from the next Get onward. A zero or negative interval makes every Get refresh,
    /// because any elapsed time is &gt;= it.
    /// </summary>
    public void SetRefreshInterval(System.TimeSpan value)
    {
        checkPeriod = value;
    }
}

/// <summary>
/// Asks MediaPlayer.GameHasControl at most once per refresh interval; calls in between get the
/// cached answer.
/// </summary>
internal sealed class AudioState : ThrottledValue<bool>
{
    public AudioState() : base()
    {
    }

    // Music may play only while the game has control of the media player.
    protected override void OnRefresh()
    {
        CachedValue = Microsoft.Xna.Framework.Media.MediaPlayer.GameHasControl;
    }

    public bool IsMusicEnabled()
    {
        return Get();
    }
}

/// <summary>
/// Adds up game time reported by Update and compares the total against value, which is read as
/// milliseconds.
/// </summary>
internal sealed class DelayTimer
{
        
    // Current value.
    private int value;

    // Last calculated valued.
    private System.TimeSpan lastCalcMS;

    // Did the first calculation occur already?
    private bool init;
        
    protected DelayTimer()
    {
        this.value = 0;
        this.lastCalcMS = new System.TimeSpan(0);
        this.init = false;
    }

    // Create a new instance using a new initial value provided as parameter.
    public DelayTimer(int value)
    {
        this.value = value;
        this.lastCalcMS = new System.TimeSpan(0);
        this.init = true;
    }

    // Advances the timer by the game time elapsed since the last frame.
    public void Update(Microsoft.Xna.Framework.GameTime gameTime)
    {
        // Only time passed in through Update counts, and nothing resets the total, so once expired
        // the timer stays expired.
        this.lastCalcMS += gameTime.ElapsedGameTime;
    }

    // Has the delay (in milliseconds) passed? A timer made without a value never expires.
    public bool IsExpired()
    {
        // Worked example: with value 500 and 20 ms frames, the 25th Update brings the total to
        // 500, and 500 >= 500 expires the timer.
        return this.init && this.lastCalcMS.TotalMilliseconds >= this.value;
    }
}

/// <summary>
/// Settings are kept in fields and pushed to the instance when one exists. HandleInstantiation
/// pushes them all again each time it creates a new instance. Stopping only marks the instance, and
/// the next instance request replaces it.
/// </summary>
internal sealed class PlayableSound : IAudioControl, IPlayableSound
{
    // Id assigned by the Emitter.
    private readonly int id;

    // Sound name to be used for tracking purposes.
    private readonly string nameInstance;

    // Underlying XNA SoundEffect.
    private readonly Microsoft.Xna.Framework.Audio.SoundEffect sound;

    // Based on the Emitter setting at creation time, the underlying Xna.SoundEffectInstance
    // we're wrapping this around will be automatically disposed after playing ends.
    private readonly bool autoDispose;

    // Sound Category used by this sound.
    private readonly EvriVia.Audio.SoundCategory sndCategory;

    // Currently playing instance of the sound. This is null
    // when it wasn't play yet or the sound already ended.
    private Microsoft.Xna.Framework.Audio.SoundEffectInstance instance;
    /// <summary>
    /// Set by StopAndDelete and Update and read through GetPlaybackState. It tells the owner
    /// whether to drop only the instance or the whole entry.
    /// </summary>
    private PlaybackState removalRequest;

    private bool volumeForcedMute;
    private float pan;
    private float localPitch;
    private float globalPitch;
    private bool loop;
    /// <summary>
    /// pausedLocal is the caller's own pause. wasForcedPause is a separate outer layer that keeps
    /// the instance paused whatever pausedLocal says.
    /// </summary>
    private bool pausedLocal;
    private bool wasForcedPause;
    /// <summary>
    /// Set by StopInstance. The next HandleInstantiation then disposes the stopped instance and
    /// builds a fresh one.
    /// </summary>
    private bool isRemovingInsert;
    /// <summary>
    /// True once playback has started on the current instance. Update checks for a finished sound
    /// only while this is set.
    /// </summary>
    private bool hasPlayed;
    private LogCallbackFunction logMethod;
    private bool logSpam;
    private float volumeLocal = 1f;
    private float volume = 1f;
    /// <summary>
    /// While forced pause is on, holds the state the sound should return to when it lifts. GetState
    /// reports it in place of the paused instance's state.
    /// </summary>
    private Microsoft.Xna.Framework.Audio.SoundState preForcedState = Microsoft.Xna.Framework.Audio.SoundState.Stopped;
        
    private PlayableSound(SoundEffectRecord soundData, int id, bool autoDispose, string nameInstance, LogCallbackFunction log)
    {
        this.id = id;
        this.sound = soundData.Effect;
        this.sndCategory = soundData.Category;
        this.autoDispose = autoDispose;
        this.nameInstance = nameInstance;
        this.logMethod = log;
    }
        
    /// <summary>
    /// The constructor is private, so this is the way to build one. The same object comes back
    /// through both interfaces.
    /// </summary>
    public static void Create(SoundEffectRecord soundData, int id, bool autoDispose, string nameInstance, LogCallbackFunction log, out IPlayableSound soundInterface, out IAudioControl soundAdvancedControls)
    {
        var emitterSound = new PlayableSound(soundData, id, autoDispose, nameInstance, log);
        soundInterface = emitterSound;
        soundAdvancedControls = emitterSound;
    }
        
    // Play this sound.
    public void Play()
    {
        HandleInstantiation();
            
        // Under forced pause the sound is not started. The instance is paused, and Playing is
        // recorded so that lifting the forced pause through SetForcedPause resumes it.
        if (wasForcedPause)
        {
            Log(2, "Emitter Sound being played after being paused...");
            this.instance.Pause();
            preForcedState = Microsoft.Xna.Framework.Audio.SoundState.Playing;
            return;
        }

        this.instance.Play();
        pausedLocal = false;
        hasPlayed = true;
    }

    // Stop the sound. (Stops the sound, but doesn't dispose the object)
    private void StopInstance()
    {
        if (this.instance != null)
        {
            this.instance.Stop();
            // The instance is not disposed here. The flag makes the next HandleInstantiation
            // replace it.
            isRemovingInsert = true;
            pausedLocal = false;
            preForcedState = Microsoft.Xna.Framework.Audio.SoundState.Stopped;
        }
    }
    public void Stop()
    {
        StopInstance();
    }
    /// <summary>
    /// With a live instance, the request starts as instance-only. Update raises it to a full
    /// removal once it sees the stopped instance, provided the sound had played. With no instance,
    /// full removal is requested at once.
    /// </summary>
    public void StopAndDelete()
    {
        if (this.instance != null)
        {
            StopInstance();
            removalRequest = PlaybackState.RequestedInstanceOnly;
        }
        else
        {
            removalRequest = PlaybackState.RequestedIncludingGlobalizedEmitter;
        }
            
        pausedLocal = false;
        preForcedState = Microsoft.Xna.Framework.Audio.SoundState.Stopped;
    }

    public void HaltPlayback()
    {
        StopInstance();
    }

    // Stops and disposes the underlying SoundEffectInstance.
    public void Release()
    {
        // Unlike Stop, this stops immediately and disposes now. Clearing hasPlayed keeps Update
        // from acting on it, and removalRequest is left as it was.
        if (this.instance != null)
        {
            this.instance.Stop(true);
            this.instance.Dispose();
            this.instance = null;
            hasPlayed = false;
        }
    }

    // Pan for left-right balance. -1 is Left, 1 is Right.
    public float Pan
    {
        get
        {
            return this.pan;
        }
        set
        {
            this.pan = value;
            PropagatePan();
        }
    }
    private void PropagatePan()
    {
        if (this.instance != null)
        {
            // Without an instance the value is only stored; HandleInstantiation applies it when
            // one is created.
            this.instance.Pan = this.pan;   
        }
    }

    // Pitch for notes variation. -1 is 1 octave below, 1 is 1 octave above.
    // 
    // NOTE: Pitch for a sound is calculated as follows:
    // Sound Pitch = Global pitch + Local pitch (bounded in the -1..1 range).
    public float PitchLocal
    {
        get
        {
            return this.localPitch;
        }
        set
        {
            this.localPitch = value;
            PropagatePitch();
        }
    }

    public float GetPitchGlobal()
    {
        return this.globalPitch;
    }

    public void SetPitchGlobal(float value)
    {
        this.globalPitch = value;
        PropagatePitch();
    }
    private void PropagatePitch()
    {
        if (this.instance != null)
        {
            // Bounded calculated pitch
            float calculatedPitch = Microsoft.Xna.Framework.MathHelper.Clamp(
                this.localPitch + this.globalPitch, -1f, 1f);
            // Worked example: local 0.6 plus global 0.7 gives 1.3, clamped to 1; local -0.5 plus
            // global 0.2 gives -0.3.
            this.instance.Pitch = calculatedPitch;
        }
    }

    // Local volume for this sound.
    // 
    // NOTE: Volume for a sound is calculated in a very simple way:
    // Final Sound Volume = Local Volume x Global Volume
    public float VolumeLocal
    {
        get
        {
            return this.volumeLocal;
        }
        set
        {
            this.volumeLocal = value;
            PropagateVolume();
        }
    }
        
    // This functions as the underlying global volume.
    public float GetVolumeGlobal()
    {
        return this.volume;
    }

    public void SetVolumeGlobal(float value)
    {
        this.volume = value;
        PropagateVolume();
    }

    // Mutes the sound when it belongs to the Music category.
    public void SetMuteMusic(bool value)
    {
        // Recomputes volume only when the flag actually changes.
        if (this.volumeForcedMute != value)
        {
            this.volumeForcedMute = value;
            PropagateVolume();
        }
    }

    private void PropagateVolume()
    {
        if (this.instance != null)
        {
            float v;
            // The mute flag matters only for the Music category; for other categories it is stored
            // but has no effect on volume.
            if (this.volumeForcedMute && this.sndCategory == SoundCategory.Music)
            {
                v = 0f;
            }
            else
            {
                // Worked example: local 0.5 times global 0.8 gives an instance volume of 0.4. The
                // product is not clamped here.
                v = this.volumeLocal * this.volume;
            }
            this.instance.Volume = v;
        }
    }

    // Does this sound repeat (loop)?
    public bool IsLooped
    {
        get
        {
            return this.loop;
        }
        set
        {
            this.loop = value;
            ReflectLoop();
        }
    }
    private void ReflectLoop()
    {
        // Writes to the instance only when its loop flag differs from the stored one.
        if (this.instance != null && this.instance.IsLooped != this.loop)
        {
            this.instance.IsLooped = this.loop;
        }
    }
        
    // Sets the playback to paused/unpaused.
    public bool PauseLocal
    {
        get
        {
            return this.pausedLocal;
        }
        set
        {
            // Makes sure an instance exists before any Pause or Resume call on it.
            HandleInstantiation();
            // Only a real change acts on the instance. Setting the current value again just stores
            // it.
            bool wantsToPauseNow = value && !this.pausedLocal;
            bool wantsToUnpauseNow = !value && this.pausedLocal;

            if (wantsToPauseNow)
            {
                // The instance is already paused by the forced layer. Recording Paused makes it
                // stay paused when the forced pause lifts rather than resume.
                if (wasForcedPause)
                {
                    if (preForcedState == Microsoft.Xna.Framework.Audio.SoundState.Stopped)
                    {
                        LogSpam(2, "Sound Insert Paused while stopped");
                    }
                    else
                    {
                        LogSpam(2, "Sound Insert Paused");
                    }
                    this.instance.Pause();
                    preForcedState = Microsoft.Xna.Framework.Audio.SoundState.Paused;
                }
                else if (this.pausedLocal)
                {
                    // Already paused, won't do anything:
                    LogSpam(2, "Sound and AudioListener already Paused");
                }
                else
                {
                    this.instance.Pause();
                }
            }


            if (wantsToUnpauseNow)
            {
                // Under forced pause, unpausing does not resume the instance. It records Playing,
                // so SetForcedPause resumes it later.
                if (wasForcedPause)
                {
                    LogSpam(2, "Sound Unpaused but it wasn't playing");
                    preForcedState = Microsoft.Xna.Framework.Audio.SoundState.Playing;
                }
                else if (this.pausedLocal)
                {
                    LogSpam(2, "Sound Unpaused and it was playing");
                    this.instance.Resume();
                }
            }

            // Stored last because both branches above read the old value.
            this.pausedLocal = value;
        }
    }

    public bool GetWasForcedPause()
    {
        return this.wasForcedPause;
    }

    public void SetForcedPause(bool value)
    {
        HandleInstantiation();
        bool wantsToPauseNow = value && !this.wasForcedPause;
        bool wantsToUnpauseNow = !value && this.wasForcedPause;

        // Stored before the branches, so GetState reports preForcedState from this point on.
        this.wasForcedPause = value;


        if (wantsToPauseNow)
        {
            // Store the preForcedState so we can restore it later.
            this.preForcedState = this.instance.State;


            LogSpam(2, "Sound will Forced Pause from State: " + preForcedState + " | State to revert: ");


            this.instance.Pause();
        }
        if (wantsToUnpauseNow)
        {
            // When the forced pause lifts: Paused leaves the instance paused, Playing resumes it,
            // and Stopped calls nothing, so the instance stays stopped.
            switch (this.preForcedState)
            {
                case Microsoft.Xna.Framework.Audio.SoundState.Paused:
                    LogSpam(2, "Forced Paused sound directed to Pause");
                    if (this.instance.State == Microsoft.Xna.Framework.Audio.SoundState.Paused)
                    {
                        LogSpam(2, "Was stopped on Pause. Not odd...");
                    }
                    if (this.instance.State != Microsoft.Xna.Framework.Audio.SoundState.Stopped)
                    {
                        return;
                    }
                    LogSpam(2, "We expected the sound to be in pause after Unpause, but we're not!");
                    LogSpam(2, "Current SoundState: Stopped");
                    return;
                case Microsoft.Xna.Framework.Audio.SoundState.Playing:
                    LogSpam(2, "Forced Paused sound will play again (in a few moments...)");
                    // Set so that Update disposes the instance once this resumed playback ends.
                    hasPlayed = true;
                    this.instance.Resume();
                    return;
                case Microsoft.Xna.Framework.Audio.SoundState.Stopped:
                    break;
                default:
                    return;
            }
            LogSpam(2, "Forced Paused sound will simply be removed");
        }
    }

    public Microsoft.Xna.Framework.Audio.SoundState GetState()
    {
        // With no instance the sound counts as Stopped, which also covers a sound never played or
        // already disposed.
        if (this.instance == null)
        {
            return Microsoft.Xna.Framework.Audio.SoundState.Stopped;
        }
            
        // Worked example: a sound started during forced pause reports Playing here even though its
        // instance is paused.
        if (this.wasForcedPause)
        {
            return this.preForcedState;
        }
            
        return this.instance.State;
    }
    public bool IsPlaying()
    {
        return GetState() == Microsoft.Xna.Framework.Audio.SoundState.Playing;
    }
    public bool HasInstance()
    {
        return !(this.instance == null);
    }
    public bool IsOneShot()
    {
        return this.autoDispose;
    }
    public PlaybackState GetPlaybackState()
    {
        return this.removalRequest;
    }
        
    // Returns the Id given by the Emitter.
    public int GetReferenceId()
    {
        return this.id;
    }

    // Disposes the underlying SoundEffectInstance once a played sound has stopped.
    public void Update()
    {
        // Worked example for three cases once a played instance has stopped: a one-shot sound asks
        // for full removal; a sound stopped by StopAndDelete is raised from instance-only to full
        // removal; any other sound resets to None and can be played again.
        if (this.hasPlayed && this.instance.State == Microsoft.Xna.Framework.Audio.SoundState.Stopped)
        {
            DisposeInstance(true);
            if (this.autoDispose)
            {
                this.removalRequest = PlaybackState.RequestedIncludingGlobalizedEmitter;
                return;
            }
            if (removalRequest == PlaybackState.RequestedInstanceOnly)
            {
                this.removalRequest = PlaybackState.RequestedIncludingGlobalizedEmitter;
                return;
            }
            this.removalRequest = PlaybackState.None;
        }
    }

    public string GetName()
    {
        return this.nameInstance;
    }

    public bool GetLogSpam()
    {
        return this.logSpam;
    }

    public void SetLogSpam(bool value)
    {
        this.logSpam = value;
    }

    // Dispose the underlying SoundEffectInstance.
    private void DisposeInstance(bool emitterWasAlsoDeleted)
    {
        if (this.instance != null)
        {
            this.instance.Dispose();
            this.instance = null;
        }
        // These flags are cleared even when there was no instance, so the next HandleInstantiation
        // starts clean.
        hasPlayed = false;
        isRemovingInsert = false;
    }
        
    private void HandleInstantiation()
    {
        if (isRemovingInsert)
        {
            DisposeInstance(false);
            Log(2, "Previous sound by name, \"" + this.nameInstance + "\" disposed since we were already done with it (nothing else to play)");
        }
        // Settings changed while there was no instance were only stored. Pushing all of them here
        // brings the new instance up to date.
        if (this.instance == null)
        {
            this.instance = this.sound.CreateInstance();

            // Needed to force updates of attributes n' stuff
            PropagateVolume();
            PropagatePan();
            PropagatePitch();
            ReflectLoop();
        }
    }

    private void Log(int level, string msg)
    {
        if (logMethod != null)
        {
            logMethod(this.nameInstance, level, msg);
        }
    }
        
    /// <summary>
    /// Unlike Log, this also requires the logSpam flag, so per-transition messages stay silent by
    /// default.
    /// </summary>
    private void LogSpam(int level, string msg)
    {
        if (logSpam && logMethod != null)
        {
            logMethod(this.nameInstance, level, msg);
        }
    }
}

/// <summary>
/// Pairs an effect with its category. PlayableSound reads the category to decide whether the music
/// mute applies.
/// </summary>
internal struct SoundEffectRecord
{
    public readonly Microsoft.Xna.Framework.Audio.SoundEffect Effect;
    public readonly EvriVia.Audio.SoundCategory Category;

    public SoundEffectRecord(Microsoft.Xna.Framework.Audio.SoundEffect effect, EvriVia.Audio.SoundCategory category)
    {
        Effect = effect;
        Category = category;
    }
}

/// <summary>
/// Measures wall-clock time since Reset, leaving out the spans spent paused.
/// </summary>
internal sealed class PausableStopwatch
{
    private System.DateTime startTime;
    private System.DateTime pauseStartTime;
    private System.TimeSpan pausedTotal;
    private bool paused;

    public PausableStopwatch()
    {
        Reset();
    }

    /// <summary>
    /// Also ends any pause. The old pauseStartTime is ignored once paused is false.
    /// </summary>
    public void Reset()
    {
        startTime = System.DateTime.UtcNow;
        pausedTotal = System.TimeSpan.Zero;
        paused = false;
    }

    public void Pause()
    {
        // A repeated Pause does not move the pause start, so the whole pause span is counted once.
        if (!paused)
        {
            pauseStartTime = System.DateTime.UtcNow;
            paused = true;
        }
    }

    public void Resume()
    {
        if (paused)
        {
            // Folds the finished pause span into the total that GetElapsed subtracts.
            pausedTotal += System.DateTime.UtcNow - pauseStartTime;
            paused = false;
        }
    }

    public System.TimeSpan GetElapsed()
    {
        System.DateTime now = System.DateTime.UtcNow;
        // Worked example: started at 0 s, paused from 2 s to 5 s, asked at 8 s: 8 - 0 - 3 = 5 s.
        // Asked at 4 s while still paused since 2 s: 4 - 0 - 0 - 2 = 2 s.
        System.TimeSpan elapsed = now - startTime - pausedTotal;
        if (paused)
        {
            elapsed -= now - pauseStartTime;
        }
        return elapsed;
    }

    public int GetElapsedMilliseconds()
    {
        // Fractional milliseconds are dropped by the cast; for example, 1.9 ms gives 1.
        return (int)GetElapsed().TotalMilliseconds;
    }

    public override string ToString()
    {
        return GetElapsed().ToString();
    }
}

/// <summary>
/// Can be placed many times on one target and is not inherited by derived classes.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Assembly | System.AttributeTargets.Class | System.AttributeTargets.Struct | System.AttributeTargets.Enum | System.AttributeTargets.Method | System.AttributeTargets.Property | System.AttributeTargets.Field | System.AttributeTargets.Event | System.AttributeTargets.Interface | System.AttributeTargets.Parameter | System.AttributeTargets.Delegate, AllowMultiple = true, Inherited = false)]
internal sealed class RuntimeOptionAttribute : System.Attribute
{
    private bool log;
    private bool watch;
    private string name;
    private bool active;
    /// <summary>
    /// Defaults: all three flags are on and the name is "Anonymous Resource". Each property can be
    /// overridden as a named argument where the attribute is applied.
    /// </summary>
    public RuntimeOptionAttribute()
    {
        this.log = true;
        this.watch = true;
        this.name = "Anonymous Resource";
        this.active = true;
    }
        
    public bool Log
    {
        get
        {
            return this.log;
        }
        set
        {
            this.log = value;
        }
    }
        
    public bool Watch
    {
        get
        {
            return this.watch;
        }
        set
        {
            this.watch = value;
        }
    }

    public string Name
    {
        get
        {
            return this.name;
        }
        set
        {
            this.name = value;
        }
    }

    public bool Active
    {
        get
        {
            return this.active;
        }
        set
        {
            this.active = value;
        }
    }
}
