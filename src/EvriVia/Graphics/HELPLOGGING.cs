/*
 * Debug-only logging extension that writes one line per touch gesture, with its position converted
 * from screen to logical coordinates. If any gestures were logged, it then writes an end marker
 * and a blank line.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using System;
using System.Collections.Generic;
using System.Diagnostics;

using EvriVia.PureHelpers;
using EvriVia.Helpers;

namespace EvriVia.Graphics
{
    public static class HELPLOGGING
    {
        #region Gestures

        /// <summary>
        /// Because of Conditional("DEBUG"), calls and their argument evaluation are dropped from
        /// builds without DEBUG.
        /// </summary>
        [Conditional("DEBUG")]
        static public void LogGestures(this ILogging log, string szLoggingCategory, int iLogLevel,
            List<GestureSample> Gestures)
        {
            foreach (GestureSample s in Gestures)
            {
                Vector2 position = VirtualScreen.Screen.ScreenToLogicalPos(s.Position);

                log.WriteLine(szLoggingCategory, iLogLevel, "Gesture = " +
                    s.GestureType + " " + ", pos = " + HELPXNA.String(position));
            }

            if (Gestures.Count > 0)
            {
                log.WriteLine(szLoggingCategory, iLogLevel, "GESTURES END");
                log.WriteLine(szLoggingCategory, iLogLevel, string.Empty);
            }
        }
        #endregion
    }
}
