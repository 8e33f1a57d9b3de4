/*
 * Runs one clip on a set of bones and tracks its fade weight. The constructor fixes the fade times
 * and builds a player. Update advances both the player and the track's own clock, and Sample reads
 * the pose and a weight from that clock. A flag picks between a looping mode, which never finishes
 * or fades out, and a one-shot mode, which finishes after one pass of the clip's length.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using EvriVia.Avatars;

internal sealed class AnimationTrack
{
    #region Fields


    CustomAvatarAnimation.CustomAvatarAnimationData fromCustomAnimationData;

    List<int> toIDXs = null;
    float mFadeInTime;
    float mFadeOutTime;
    /// <summary>
    /// When true the clip loops, and the fade-time limit, IsFinished and the fade-out part of the
    /// weight are all skipped for it.
    /// </summary>
    bool nonCrossFadeSingleAnimationMode;

    /// <summary>
    /// This is the total time since the track began and is never wrapped, so for a looping clip it
    /// keeps growing past the clip's length.
    /// </summary>
    TimeSpan mTimeElapsed = TimeSpan.Zero;
    // The current animation playing.
    CustomAvatarAnimation.CustomAvatarAnimationPlayer fromAnimationPlayer;

    #endregion Fields
    public AnimationTrack(
        CustomAvatarAnimation.CustomAvatarAnimationData fromCustomAnimationData,
        List<int> toIDX,
        float fadeInTime,
        float fadeOutTime, bool nonCrossFadeSingleAnimationMode
        )
    {
        this.nonCrossFadeSingleAnimationMode = nonCrossFadeSingleAnimationMode;
        if (!this.nonCrossFadeSingleAnimationMode)
        {
            //limit  fade
            if (fadeInTime + fadeOutTime >= fromCustomAnimationData.Length.TotalMilliseconds / 2f)
            {
                // A one-shot clip whose two fades together reach half its length gets a quarter of
                // the length for each fade. For example, a 1000 ms clip asked for 300 + 300 ms
                // fades gets 250 ms each, which keeps full weight over the middle half.
                fadeInTime = fadeOutTime = (float)fromCustomAnimationData.Length.TotalMilliseconds / 4f;
                DebugLogger.Write(2, "Animation " + fromCustomAnimationData.Name + " (" + fromCustomAnimationData.Length.TotalMilliseconds + "ms) is too short for blend time + fade time (fade times are LIMITED to " + fadeInTime + "ms)!");
            }
        }
        this.fromCustomAnimationData = fromCustomAnimationData;

        this.fromAnimationPlayer = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(fromCustomAnimationData.Name, fromCustomAnimationData.Length, fromCustomAnimationData.Keyframes, null);
        this.toIDXs = toIDX;
        this.mFadeInTime = fadeInTime;
        this.mFadeOutTime = fadeOutTime;
        this.mTimeElapsed = TimeSpan.Zero;
    }

    /// <summary>
    /// Advances the clip: a looping clip wraps, a one-shot clip stops on its last keyframe and is
    /// finished once its length has passed.
    /// </summary>
    public void Update(TimeSpan elapsed)
    {
        this.mTimeElapsed += elapsed;
        this.fromAnimationPlayer.Update(elapsed, this.nonCrossFadeSingleAnimationMode);
    }

    public bool IsFinished
    {
        get { return !this.nonCrossFadeSingleAnimationMode && HasPlayedOnce; }
    }

    public bool HasPlayedOnce
    {
        // This compares the unwrapped clock, so once it is true it stays true, including for a
        // looping clip.
        get { return this.mTimeElapsed >= this.fromCustomAnimationData.Length; }
    }

    public void SkipFadeIn()
    {
        this.mFadeInTime = 0f;
    }

    /// <summary>
    /// The clip's current pose, and its weight: rising over the fade-in from the start and, for a
    /// one-shot clip, falling over the fade-out to its end.
    /// </summary>
    public void Sample(out FullBoneList bones, out float fWeight)
    {
        bones = new FullBoneList(this.fromAnimationPlayer.BoneTransforms);

        float fMS = (float)this.mTimeElapsed.TotalMilliseconds;
        fWeight = 1f;
        // For a 1000 ms clip with 250 ms fades, the weight at 100 ms is 100/250 = 0.4, and at 900
        // ms the fade-out term gives (1000 - 900)/250 = 0.4.
        if (this.mFadeInTime > 0f)
            fWeight = Math.Min(fWeight, fMS / this.mFadeInTime);
        if (!this.nonCrossFadeSingleAnimationMode && this.mFadeOutTime > 0f)
            fWeight = Math.Min(fWeight, ((float)this.fromCustomAnimationData.Length.TotalMilliseconds - fMS) / this.mFadeOutTime);
        // Once the clock passes the clip's length the fade-out term turns negative, and the clamp
        // holds the weight at 0.
        fWeight = MathHelper.Clamp(fWeight, 0f, 1f);
    }
}
