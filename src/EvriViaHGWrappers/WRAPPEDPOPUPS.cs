/*
 * Forwards message boxes, keyboard input, exception display and guide waiting to
 * EvriVia.Helpers.HELPGUIDE. Keyboard input is a Begin/End pair: BeginShowKeyboardInput raises
 * UIShownOrHidden with true before starting, and EndShowKeyboardInput raises it with false after
 * reading the text, so listeners get paired notifications only when both halves are called. The
 * logger passed to InitWrappers.SetLogging is held in a static field.
 */
using EvriVia.PureHelpers;
using Microsoft.Xna.Framework;
using System;

namespace EvriVia.HGWrappers
{
    public static class InitWrappers
    {
        public static void SetLogging(ILogging log)
        {
            // Overwrites any earlier logger; LoggerHolder.Logger stays null until this runs.
            LoggerHolder.Logger = log;
        }
    }
    public static class WRAPPEDPOPUPS
    {
        /// <summary>
        /// A public delegate field rather than an event, so any caller can replace or invoke it;
        /// the sender passed is null.
        /// </summary>
        public static EventHandler<BoolEventArgs> UIShownOrHidden;

        public static void ShowMessageBox(string szTitle, string szDesc, Action delegateAboutToShowGuideUI)
        {
            // Delegates to the four-argument overload with false.
            ShowMessageBox(szTitle, szDesc, delegateAboutToShowGuideUI, false);
        }

        public static void ShowMessageBox(string szTitle, string szDesc, Action delegateAboutToShowGuideUI, bool bUseDispatcher)
        {
            EvriVia.Helpers.HELPGUIDE.ShowMessageBox(szTitle, szDesc, delegateAboutToShowGuideUI);
        }

        public static void ShowMessageBoxYesNo(string szTitle, string szDesc, object state, int? iDefaultResult, AsyncCallback callback, Action delegateAboutToShowGuideUI)
        {
            EvriVia.Helpers.HELPGUIDE.ShowMessageBoxYesNo(szTitle, szDesc, state, iDefaultResult, callback, delegateAboutToShowGuideUI);
        }

        public static int? EndShowMessageBox(IAsyncResult asyncResult)
        {
            return EvriVia.Helpers.HELPGUIDE.EndShowMessageBox(asyncResult);
        }

        public static void BeginShowKeyboardInput(int iPlayerIndex, string szTitle, string szDesc, string defaultText, AsyncCallback callback, object state, Action delegateAboutToShowGuideUI)
        {
            if (UIShownOrHidden != null)
            {
                UIShownOrHidden(null, new BoolEventArgs(bValue: true));
            }
            // The cast does not check the range; 0 to 3 map to PlayerIndex.One through Four.
            EvriVia.Helpers.HELPGUIDE.BeginShowKeyboardInput((PlayerIndex)iPlayerIndex, szTitle, szDesc, defaultText, callback, state, delegateAboutToShowGuideUI);
        }

        public static string EndShowKeyboardInput(IAsyncResult result)
        {
            // The text is read before notifying, so if EndShowKeyboardInput throws, no false
            // notification is raised.
            string szText = EvriVia.Helpers.HELPGUIDE.EndShowKeyboardInput(result);
            if (UIShownOrHidden != null)
            {
                UIShownOrHidden(null, new BoolEventArgs(bValue: false));
            }
            return szText;
        }

        public static void ShowMessageBoxesForException(Exception e, Action delegateAboutToShowGuideUI)
        {
            EvriVia.Helpers.HELPGUIDE.ShowMessageBoxesForException(e, delegateAboutToShowGuideUI);
        }

        public static bool WaitForGuideToDisappear(int iTimeoutMS)
        {
            return EvriVia.Helpers.HELPGUIDE.WaitForGuideToDisappear(iTimeoutMS);
        }
    }
    /// <summary>
    /// Carries one bool, fixed at construction because the setter is private.
    /// </summary>
    public class BoolEventArgs : EventArgs
    {
        private bool value;

        public bool Value => value;

        public BoolEventArgs(bool bValue)
        {
            SetValue(bValue);
        }

        private void SetValue(bool newValue)
        {
            value = newValue;
        }
    }
}
/// <summary>
/// Sits outside the namespace, in the global namespace.
/// </summary>
internal static class LoggerHolder
{
    public static ILogging Logger;
}
