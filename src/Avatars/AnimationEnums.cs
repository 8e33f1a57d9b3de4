/// <summary>
/// Enumerations the avatar animation code uses: crossfade outcomes, body parts an animation can
/// target, playback style, and where an animation's data comes from.
/// </summary>
enum CrossfadeResult
{
    Success,
    FailureCurrentlyInCrossfadeOrQueued,
}

namespace EvriVia.Avatars
{
    using EvriVia.Avatars;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;

    public enum AnimationBodyPartID : int
    {
        Root,
        Arms,
        Legs,
        Head
    }

    public enum AnimationType : int
    {
        PingPong,
        Looping,
    }

    public enum AnimationSource : int
    {
        Preset,
        Custom,
        CustomStack,
    }
}
