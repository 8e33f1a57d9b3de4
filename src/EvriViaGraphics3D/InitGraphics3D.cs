/*
 * Installs the ILogging instance that GLOBALS forwards its debug output to.
 */
using System.Diagnostics;
using EvriVia.PureHelpers;

namespace EvriVia.Graphics3D
{
    public static class InitGraphics3D
    {
        public static void SetLogging(ILogging log)
        {
            Debug.Assert(log != null);
            GLOBALS.log = log;
        }
    }
}
