namespace EvriVia.Helpers
{
    #region References
    using System.Linq;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;
    #endregion

    /// <summary>
    /// This component can track state changes between TrialMode ON and TrialMode OFF
    /// </summary>
    public class TrialModeTracker
    {
        // Default fake trial mode delay time (for testing)
        const int DEFAULT_FAKE_IS_TRIALMODE_DELAY_MS = 120;

        /// <summary>
        /// Set once by CallMeRightWhenGameStartsUp; nothing shown reads it.
        /// </summary>
        static bool m_bCallMeRightWhenGameStartsUp = false;

        bool m_bIsTrialMode = true;

        int m_iFakeIsTrialModeDelayMS = DEFAULT_FAKE_IS_TRIALMODE_DELAY_MS;


        /// <summary>
        /// Constructor
        /// </summary>
        public TrialModeTracker()
        {
            // The stored mode starts from the platform value, so the first CheckIfTrialModeChanged
            // reports only a later change.
            CheckPreloadVariables();

            // Get the actual game mode
            m_bIsTrialMode = DetermineTrialMode();
        }

        /// <summary>
        /// Returns the last stored value without querying the platform; call
        /// CheckIfTrialModeChanged to refresh it.
        /// </summary>
        public bool IsTrialMode
        {
            get
            {
                CheckPreloadVariables();
                return m_bIsTrialMode;
            }
        }

        bool DetermineTrialMode()
        {
            CheckPreloadVariables();

            bool bActualMode = Guide.IsTrialMode;

            return bActualMode;
        }


        public int DefaultFakeIsTrialModeDelayMS
        {
            get
            {
                return DEFAULT_FAKE_IS_TRIALMODE_DELAY_MS;
            }
        }

        public int FakeIsTrialModeDelayMS
        {
            get
            {
                CheckPreloadVariables();
                return m_iFakeIsTrialModeDelayMS;
            }
            set
            {
                CheckPreloadVariables();
                m_iFakeIsTrialModeDelayMS = value;
            }
        }


        /// <summary>
        /// If trial mode state has changed since last checked, return TRUE
        /// </summary>
        /// <returns></returns>
        public bool CheckIfTrialModeChanged()
        {
            CheckPreloadVariables();


            if (CheckIfTrialModeChangedAndDoStuff() == true)
                return true;

            return false;
        }

        /// <summary>
        /// Check if we just switched on or off trial mode, do fancy stuff if so, and return TRUE if a switch was made
        /// </summary>
        /// <returns></returns>
        bool CheckIfTrialModeChangedAndDoStuff()
        {
            // Each call updates the stored mode, so a given change is reported only once.
            CheckPreloadVariables();

            // Otherwise, query the platform as usual
            bool bNewTrialMode = DetermineTrialMode();

            // If the mode is different now from the last stored value...
            if (m_bIsTrialMode != bNewTrialMode)
            {
                // Store the new trial mode state
                m_bIsTrialMode = bNewTrialMode;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Ugly hack to deal with one-time-only platform wackiness with SimulateTrialMode()
        /// </summary>
        /// <param name="bSimulateTrialMode"></param>
        public static void CallMeRightWhenGameStartsUp(bool bSimulateTrialMode)
        {
            // Sets the simulated trial state on Guide; it is meant to be called once at startup.
            Guide.SimulateTrialMode = bSimulateTrialMode;

            m_bCallMeRightWhenGameStartsUp = true;
        }


        private static void CheckPreloadVariables()
        {
        }
    }
}
