using System;
using System.Collections.Generic;
using EvriVia.Assets2D;
using EvriVia.Core_new;
using EvriVia.Graphics;
using EvriVia.Text;
using EvriVia.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using EvriVia.Avatars;

/// <summary>
/// Wraps one custom animation clip with its player and the blend and fade times used when it is
/// played.
/// </summary>
internal sealed class AnimationTrack
{
    #region Fields


    CustomAvatarAnimation.CustomAvatarAnimationData fromCustomAnimationData;

    List<int> toIDXs = null;
    float mFromBlendTime;
    float mToBlendTime;
    bool nonCrossFadeSingleAnimationMode;

    TimeSpan mTimeElapsed = TimeSpan.Zero;
    // The current animation playing.
    CustomAvatarAnimation.CustomAvatarAnimationPlayer fromAnimationPlayer;

    #endregion Fields
    public AnimationTrack(
        CustomAvatarAnimation.CustomAvatarAnimationData fromCustomAnimationData,
        List<int> toIDX,
        float blendTime_AnimationDuration,
        float animationPlayFadeTime, bool nonCrossFadeSingleAnimationMode
        )
    {
        this.nonCrossFadeSingleAnimationMode = nonCrossFadeSingleAnimationMode;
        if (!this.nonCrossFadeSingleAnimationMode)
        {
            //limit  fade
            if (blendTime_AnimationDuration + animationPlayFadeTime >= fromCustomAnimationData.Length.TotalMilliseconds / 2f)
            {
                // Both times become a quarter of the length, so together they use half. Example: a
                // 1000 ms clip with 300 + 300 ms gets 250 ms each.
                blendTime_AnimationDuration = animationPlayFadeTime = (float)fromCustomAnimationData.Length.TotalMilliseconds / 4f;
                DebugLogger.Write(2, "Animation " + fromCustomAnimationData.Name + " (" + fromCustomAnimationData.Length.TotalMilliseconds + "ms) is too short for blend time + fade time (fade times are LIMITED to " + blendTime_AnimationDuration + "ms)!");
            }
        }
        this.fromCustomAnimationData = fromCustomAnimationData;

        this.fromAnimationPlayer = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(fromCustomAnimationData.Name, fromCustomAnimationData.Length, fromCustomAnimationData.Keyframes, null);
        this.toIDXs = toIDX;
        this.mFromBlendTime = blendTime_AnimationDuration;
        this.mToBlendTime = animationPlayFadeTime;
        this.mTimeElapsed = TimeSpan.Zero;
    }
}
