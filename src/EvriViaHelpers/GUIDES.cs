using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

using EvriVia.PureHelpers;

namespace EvriVia.Helpers
{
    /// <summary>
    /// A class that helps watch the guide while your game it running.
    /// you can call this class' update method in your class to make sure the HELPGUIDE class functions work properly together.
    /// </summary>
    public class GuideWatcher
    {

        /// <summary>
        /// The watcher runs once: it waits for the guide to appear, then to close, then stays Done.
        /// </summary>
        enum GuideState
        {
            NeverVisible,
            BecomeVisible,
            Done
        }

        GuideState m_GuideState;

        event EventHandler<EventArgs> m_CallBack;

        public GuideWatcher(EventHandler<EventArgs> CallBack)
        {
            m_GuideState = GuideState.NeverVisible;
            m_CallBack = CallBack;
        }

        public void Update()
        {
            switch (m_GuideState)
            {

                case GuideState.NeverVisible:

                    // If the guide opens and closes between two Update calls, this state never
                    // sees it and the callback never fires.
                    if (Guide.IsVisible)
                    {
                        m_GuideState = GuideState.BecomeVisible;
                    }
               
                    break;

                case GuideState.BecomeVisible:

                    if (Guide.IsVisible == false)
                    {
                        m_GuideState = GuideState.Done;
                        // Fires exactly once, with a null sender; a null callback would throw
                        // here.
                        m_CallBack(null, EventArgs.Empty);
                    }

                    break;

                case GuideState.Done:
           

                    break;
            }
        }
    }

    /// <summary>
    /// General helper methods that relate to LIVE. 
    /// </summary>
    public class HELPGAMER
    {
        /// <summary>
        /// Gets the first signed-in gamer who can contact the live services.
        /// </summary>
        public static SignedInGamer FindEligibleSignedInGamer()
        {

            // The first match in SignedInGamers order wins, not the lowest player index.
            for (int i = 0; i < Gamer.SignedInGamers.Count; i++)
            {
                if (Gamer.SignedInGamers[i].IsSignedInToLive &&
                    Gamer.SignedInGamers[i].Privileges.AllowOnlineSessions)
                {
                    return Gamer.SignedInGamers[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Returns true of the player at index <paramref name="pi"/>
        /// can purchase things from the store.
        /// </summary>
        public static bool CanPlayerPurchase(PlayerIndex pi)
        {
            // Offline sign-ins, or gamers without purchase privileges, give false, as does no
            // gamer at that index.
            for (int i = 0; i < Gamer.SignedInGamers.Count; i++)
            {
                if (Gamer.SignedInGamers[i].PlayerIndex == pi)
                {
                    if (Gamer.SignedInGamers[i].IsSignedInToLive &&
                        Gamer.SignedInGamers[i].Privileges.AllowPurchaseContent)
                    {
                        return true;
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// Returns the signedingamer with the given index or null
        /// </summary>
        public static SignedInGamer IsPlayerSignedIn(int iPlayerIndex)
        {
            // The int is cast without a range check; a value outside the PlayerIndex values never
            // matches and gives null.
            return IsPlayerSignedIn((PlayerIndex)iPlayerIndex);
        }

        /// <summary>
        /// Returns the signedingamer with the given index or null
        /// </summary>
        public static SignedInGamer IsPlayerSignedIn(PlayerIndex pi)
        {
            for (int i = 0; i < Gamer.SignedInGamers.Count; i++)
            {
                if(Gamer.SignedInGamers[i].PlayerIndex== pi)
                {
                    return Gamer.SignedInGamers[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the gamer tag.
        /// If this has been signed into gamertag live, returns their gamer tag,
        /// otherwise returns the player number.
        /// </summary>
        public static string GetDisplayName(SignedInGamer sig, PlayerIndex playerIndex)
        {
            if (sig != null)
                return sig.Gamertag;
            else
                return "Player" + ((int)playerIndex + 1).ToString();
        }
        public static string GetDisplayName(SignedInGamer sig, int iPlayerIndex)
        {
            return GetDisplayName(sig, (PlayerIndex)iPlayerIndex);
        }

        /// <summary>
        /// Gets the gamer tag.
        /// If this has been signed into gamertag live, returns their gamer tag,
        /// otherwise returns the player number.
        /// </summary>
        public static string GetDisplayName(PlayerIndex pi)
        {
            return GetDisplayName(HELPGAMER.IsPlayerSignedIn(pi),pi);
        }
        /// <summary>
        /// Gets the gamer tag.
        /// If this has been signed into gamertag live, returns their gamer tag,
        /// otherwise returns the player number.
        /// </summary>
        public static string GetDisplayName(int iPlayerIndex)
        {
            return GetDisplayName((PlayerIndex)iPlayerIndex);
        }

    }

    /// <summary>
    /// A class that simply by its call will stop everything else you're doing
    /// to show the user what the guide is about.  Just make sure you have a GuideWatcher
    /// in your code somewhere or these methods will never finish.
    /// </summary>
    public static class HELPGUIDE
    {

        public static string[] ButtonsOK
        {
            get
            {
                return m_ButtonsOk;
            }
        }
        public static string[] ButtonsYesNo
        {
            get
            {
                return m_ButtonsYesNo;
            }
        }

        private static bool m_UseLastResultOneMoreTime = false;
        private static int? m_LastResult = null;
        /// <summary>
        /// Arrays are handed out by the public getters, so callers can change their entries.
        /// </summary>
        private static readonly string[] m_ButtonsOk = new string[]{
            "OK" };
        private static readonly string[] m_ButtonsYesNo = new string[]{
            "Yes",
            "No" };

        /// <summary>
        /// Waits for the guide to disappear and returns when it does.
        /// This returns false if it timed out.
        /// </summary>
        public static bool WaitForGuideToDisappear(int iTimeoutMS)
        {

            // Polls every 10 ms; with Int32.MaxValue as timeout it waits for as long as the guide
            // stays open.
            Timer timer = new Timer();

            while (Guide.IsVisible)
            {
                ThreadWrapped.Sleep(10);
                if (timer.GetElapsedMS() > iTimeoutMS)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Shows a message box with just an "OK" button.
        /// </summary>
        public static void ShowMessageBox(string szTitle, string szDesc, Action delegateAboutToShowGuideUI)
        {


            // If the guide is still busy after 5 seconds the box is dropped without any notice.
            if (!WaitForGuideToDisappear(5000))
            {
                return;
            }

            // An empty or null text is replaced because the guide is not given an empty
            // description here; text is cut to 255 characters.
            szDesc = !HELPGENERIC.IsEmptyOrNull(szDesc) ? szDesc : "EMPTY!";
            HELPGENERIC.Truncate(ref szDesc, 255);

            // Which button is highlighted (from 0 to right)
            int iButtonHighlighted = 0;

            if (delegateAboutToShowGuideUI != null)
                delegateAboutToShowGuideUI();
                // No callback is passed, so nothing is told when this box closes.
                Guide.BeginShowMessageBox(szTitle, szDesc, HELPGUIDE.ButtonsOK, iButtonHighlighted, MessageBoxIcon.None, null, null);
     
        }

        /// <summary>
        /// Shows a message box with YES and NO options.
        /// If the guide can't be shown,or the user hasn't responded within a specified time, it will automatically resolve to the given <paramref name="iDefaultResult"/>
        /// if <paramref name="iDefaultResult"/> is null, it will do nothing if it fails.
        /// </summary>
        public static void ShowMessageBoxYesNo(string szTitle, string szDesc, object state, int? iDefaultResult,AsyncCallback callback, Action delegateAboutToShowGuideUI)
        {

            if (!WaitForGuideToDisappear(5000))
            {
                // On timeout the default is stored for the next EndShowMessageBox and the callback
                // runs at once with a completed result that carries the state; that End call must
                // come before any other box is shown.
                m_UseLastResultOneMoreTime = true;
                m_LastResult = iDefaultResult;
                TaskCompletionSource<object> result = new TaskCompletionSource<object>(state);
                result.SetResult(null);
                callback(result.Task);
                return;
            }

            szDesc = !HELPGENERIC.IsEmptyOrNull(szDesc) ? szDesc : "EMPTY!";
            HELPGENERIC.Truncate(ref szDesc, 255);

            // Which button is highlighted (from 0 to right)
            int iButtonHighlighted = 0;

            if (delegateAboutToShowGuideUI != null)
                delegateAboutToShowGuideUI();

            // The callback must call EndShowMessageBox to read the chosen button, 0 for Yes and 1
            // for No.
            Guide.BeginShowMessageBox(szTitle, szDesc, HELPGUIDE.ButtonsYesNo, iButtonHighlighted, MessageBoxIcon.None, callback, state);

        }

        /// <summary>
        /// Ends showing the message box and attempts to return 
        /// a result of either 0 or 1 (from buttonsYesNo) or null if it was interrupted
        /// </summary>
        public static int? EndShowMessageBox(IAsyncResult asyncResult)
        {
            int? iResult;

            // The stored default is used once; both fields are reset after every call, whichever
            // path it takes.
            if (m_UseLastResultOneMoreTime == false)
            {
                iResult = Guide.EndShowMessageBox(asyncResult);
            }
            else
            {
                iResult = m_LastResult;
            }

            m_UseLastResultOneMoreTime = false;
            m_LastResult = null;

            return iResult;
        }

        /// <summary>
        /// Wrapper around Guide.BeginShowKeyboard callback
        /// </summary>
        public static void BeginShowKeyboardInput(PlayerIndex player, string szTitle, string szDesc, string defaultText, AsyncCallback callback, Object state, Action delegateAboutToShowGuideUI)
        {
            // Unlike the message boxes, this waits with no timeout until the guide closes.
            while (Guide.IsVisible)
            {
                ThreadWrapped.Sleep(10);
            }



            HELPGENERIC.Truncate(ref szDesc, 255);

            if (delegateAboutToShowGuideUI != null)
                delegateAboutToShowGuideUI();

            Guide.BeginShowKeyboardInput(player, szTitle, szDesc, defaultText, callback, state);
        }

        /// <summary>
        /// Wrapper around Guide.EndShowKeyboard
        /// </summary>
        public static string EndShowKeyboardInput(IAsyncResult result)
        {
            return Guide.EndShowKeyboardInput(result);
        }

        /// <summary>
        /// Shows a message box for the exception breakdown (exception, stack trace)
        /// </summary>
        public static void ShowMessageBoxesForException(Exception e, Action delegateAboutToShowGuideUI)
        {
            // The first box is shown without a callback, so the wait below is what keeps the
            // second box from being dropped.
            HELPGUIDE.ShowMessageBox("Crash", e.Message, delegateAboutToShowGuideUI);

            //Wait for the box to close

            HELPGUIDE.WaitForGuideToDisappear(Int32.MaxValue);

            // Removes the namespace prefix to fit more of the trace into the 255-character limit.
            string szStackTrace = e.StackTrace.Replace("Microsoft.Xna.Framework.", string.Empty);

            HELPGUIDE.ShowMessageBox("Stack Trace", szStackTrace, delegateAboutToShowGuideUI);

        }
    }
}
