/*
 * Lists two rumble event kinds, Flat and FadeOut, with no behavior attached here.
 */
namespace EvriVia.Helpers
{
    public enum RumbleEventType
    {
        Flat,
        FadeOut
    }
}
