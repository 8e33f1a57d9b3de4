/*
 * Debug-only logging and assertion helpers for the graphics library, each forwarding to the
 * ILogging set through InitGraphics3D.SetLogging and falling back to System.Diagnostics.Debug
 * while none is set. Because every method is marked Conditional("DEBUG"), calls to them, including
 * the evaluation of their arguments such as built strings, are removed entirely from builds
 * without the DEBUG symbol.
 */
using System;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using EvriVia.Helpers;
using EvriVia.PureHelpers;

namespace EvriVia.Graphics3D
{
    internal static class GLOBALS
    {
        const string szDefaultLogCategory = "Graphics3D";
        /// <summary>
        /// Null until SetLogging is called; it is checked on every call rather than once, so
        /// setting it later takes effect immediately.
        /// </summary>
        public static ILogging log;

        [Conditional("DEBUG")]
        public static void WriteLine(int iLogLevel, string szString)
        {
            // WriteLine is the only method that passes the Graphics3D category and a log level to
            // the logger; the Debug fallback drops both.
            if (log != null)
                log.WriteLine(szDefaultLogCategory, iLogLevel, szString);
            else
                Debug.WriteLine(szString);
        }

        [Conditional("DEBUG")]
        public static void WriteError(string szString)
        {
            if (log != null)
                log.WriteError(szString);
            else
                Debug.WriteLine("Error: [" + szString + "]");
        }

        [Conditional("DEBUG")]
        public static void Assert(bool bCondition, string szString)
        {
            if (log != null)
                log.Assert(bCondition, szString);
            else
                Debug.Assert(bCondition, szString);
        }

        [Conditional("DEBUG")]
        public static void Assert(bool bCondition)
        {
            if (log != null)
                log.Assert(bCondition);
            else
                Debug.Assert(bCondition);
        }

        [Conditional("DEBUG")]
        public static void LogGenericException(Exception e)
        {
            if (log != null)
                log.LogGenericException(e);
            else
                Debug.WriteLine(e.Message);
        }
    }
}
