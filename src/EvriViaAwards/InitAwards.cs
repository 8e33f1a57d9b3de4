/*
 * Hands a caller-supplied logger to the internal static AwardLog.Logger field, shared across this
 * assembly.
 */
using EasyStorage;
using EvriVia.Helpers;
using EvriVia.PureHelpers;
using EvriVia.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace EvriVia.Awards
{
    public static class InitAwards
    {
        public static void SetLogging(ILogging log)
        {
            // Each call replaces the previous logger.
            AwardLog.Logger = log;
        }
    }
}
