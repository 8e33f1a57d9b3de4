/*
 * Stores the host-supplied logger in the static PackingLog.Logger field.
 */
using EvriVia.PureHelpers;

namespace EvriVia.HGPacking
{
    public static class InitPacking
    {
        public static void SetLogging(ILogging log)
        {
            PackingLog.Logger = log;
        }
    }
}
