using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using EvriVia.Avatars;

internal sealed class AnimationCursor
{
    #region Fields


    AnimationTrack fromTrack;
    AnimationTrack toTrack;
    AnimationHandle handle;
    float blendTime;
    float blendProgress;
    TimeSpan timeElapsed;
    AnimationTrack queuedTrack;

    #endregion Fields
    /// <summary>
    /// Only the blend time is given. The tracks start null, and the blend progress and elapsed time
    /// start at zero.
    /// </summary>
    public AnimationCursor(float blendTime)
    {
        this.handle = default(AnimationHandle);
        this.blendTime = blendTime;
    }

    /// <summary>
    /// Plays a clip on the given bones. While a crossfade runs or a clip waits in the queue the
    /// request fails. With bQueue the clip waits until the one playing has played through once;
    /// otherwise it starts now. A looping clip is the track's single-animation mode: it plays on
    /// until replaced and never fades out.
    /// </summary>
    public CrossfadeResult StartAnimation(CustomAvatarAnimation.CustomAvatarAnimationData cad, List<int> boneIds,
        float fFadeIn, float fFadeOut, bool bLooping, bool bQueue)
    {
        if (fromTrack != null || queuedTrack != null)
            return CrossfadeResult.FailureCurrentlyInCrossfadeOrQueued;

        AnimationTrack track = new AnimationTrack(cad, boneIds, fFadeIn, fFadeOut, bLooping);
        if (bQueue && toTrack != null)
            queuedTrack = track;
        else
            Begin(track);
        return CrossfadeResult.Success;
    }

    /// <summary>
    /// A clip still playing hands over through a crossfade of blendTime ms, and the new clip then
    /// skips its own fade-in; with nothing playing the new clip fades in from the base pose.
    /// </summary>
    void Begin(AnimationTrack track)
    {
        if (toTrack != null && !toTrack.IsFinished)
        {
            fromTrack = toTrack;
            track.SkipFadeIn();
            blendProgress = 0f;
        }
        else
        {
            fromTrack = null;
            blendProgress = 1f;
        }
        timeElapsed = TimeSpan.Zero;
        toTrack = track;
    }

    public void Update(TimeSpan elapsed)
    {
        if (fromTrack != null)
            fromTrack.Update(elapsed);
        if (toTrack != null)
            toTrack.Update(elapsed);

        if (fromTrack != null)
        {
            timeElapsed += elapsed;
            blendProgress = blendTime > 0f ? Math.Min(1f, (float)timeElapsed.TotalMilliseconds / blendTime) : 1f;
            if (blendProgress >= 1f)
                fromTrack = null;
        }

        // A finished one-shot clip leaves the part to the base pose (or to the queued clip).
        if (toTrack != null && toTrack.IsFinished)
        {
            toTrack = null;
            fromTrack = null;
        }

        if (queuedTrack != null && fromTrack == null && (toTrack == null || toTrack.HasPlayedOnce))
        {
            Begin(queuedTrack);
            queuedTrack = null;
        }
    }

    public bool IsPlaying()
    {
        return toTrack != null;
    }

    /// <summary>
    /// The part's pose and how strongly it lies over the base pose; during a crossfade both go
    /// from the old clip to the new one. Call only while IsPlaying.
    /// </summary>
    public void Sample(out FullBoneList bones, out float fWeight)
    {
        toTrack.Sample(out bones, out fWeight);
        if (fromTrack != null)
        {
            FullBoneList fromBones;
            float fFromWeight;
            fromTrack.Sample(out fromBones, out fFromWeight);
            bones = FullBoneList.AnimationBlend(fromBones, bones, null, blendProgress);
            fWeight = MathHelper.Lerp(fFromWeight, fWeight, blendProgress);
        }
    }
}

/// <summary>
/// Names an animation played on a cursor; the default value names none.
/// </summary>
internal struct AnimationHandle
{
}
