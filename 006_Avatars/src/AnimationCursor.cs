using System;
using EvriVia.Assets2D;
using EvriVia.Core_new;
using EvriVia.Graphics;
using EvriVia.Text;
using EvriVia.Utils;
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
}
