/*
 * Routes the avatar code's debug logging and assertions to a caller-supplied logger.
 */
namespace EvriVia.Avatars
{
    using EvriVia.PureHelpers;
    public static class InitAvatars
    {
        public static void SetLogging(ILogging log)
        {
            DebugLogger.Logger = log;
        }
    }
}
