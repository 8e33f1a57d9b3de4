namespace EvriVia.Helpers
{
    #region References

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;
    using EvriVia.PureHelpers;

    #endregion


    /// <summary>
    /// This component knows how to execute tests and send signals to various components.
    /// It maintains track of time elapsed during a test, and time required for screens to signal back.
    /// </summary>
    public class TestExecutorComponent : GameComponent
    {
        #region Variables and Properties


        /// <summary>
        /// Deferred commands run one step per Update until they return true; immediate ones run
        /// once at startup through ExecuteAndRemoveImmediateTasks and are removed from the list.
        /// </summary>
        private enum CommandKind
        {
            DeferredExecution,
            ImmediateExecution
        };

        /// <summary>
        /// Pairs a command name from the settings file with its handler; names are matched
        /// case-insensitively.
        /// </summary>
        private sealed class CommandEntry
        {
            public string Name;
            public ProcessTestCommand Handler;
            public CommandKind Kind;


            public CommandEntry(string szCommand, ProcessTestCommand pExecutor, CommandKind eExecutionType)
            {
                Name = szCommand;
                Handler = pExecutor;
                Kind = eExecutionType;
            }
        }

        /// <summary>
        /// Returns true when the step is finished and the executor should move to the next command,
        /// false to be called again on a later frame.
        /// </summary>
        public delegate bool ProcessTestCommand(string szParam);

        // Take params from the settings manager
        List<TESTCOMMANDSTRING> m_TestCommandList;

        // On or Off
        bool m_bExecutingTests;

        // What's next on the list?
        int m_iNextTestToExecute;

        // How much longer should we wait (time) before executing the next test
        int m_iTimeToWaitBeforeExecutingNextTest;

        // Stores a timer
        EvriVia.PureHelpers.Timer m_Timer;

        /// <summary>
        /// Time allotted before a test step times out and we have to move on without that step's condition being met.
        /// </summary>
        public int WaitForGamerTimeout { get; set; }
        /// <summary>
        /// Constant that gets used to reset WaitForGamerTimeout.
        /// </summary>
        public int DefaultWaitForGamerTimeout { get { return DEFAULT_WAIT_FOR_GAMER_TIMEOUT_MS; } }

        /// <summary>
        /// Timeout in milliseconds for the current waiting step; it is shared by every wait handler
        /// and reset to 0 when a step finishes.
        /// </summary>
        int m_iTimeToWaitUntilIsDoneMakingSelection;

        bool m_bScreenNeedsToMakeSelection;

        string m_szSelection;

        bool m_bScreenNeedsToGoBack;

        /// <summary>
        /// Registry of known commands; any command in the settings list that has no entry here is
        /// dropped by RemoveUnimplementedTests.
        /// </summary>
        List<TestExecutorComponent.CommandEntry> m_TestCommandExecutors;

        /// <summary>
        /// Guards the flags the screens poll and clear from their own calls, and the step index
        /// used by Update.
        /// </summary>
        protected object m_Lock;

        // Our logging instance
        ILoggingControl _llog;


        // Constants

        // how long to wait if we're waiting for a gamer to be selected
        const int DEFAULT_WAIT_FOR_GAMER_TIMEOUT_MS = 30 * 1000;

        #endregion
        #region Constructors / Initializers

        /// <summary>
        /// Constructor - initialize test command executors
        /// </summary>
        /// <param name="game"></param>
        public TestExecutorComponent(Game game,
            TESTSETTINGSMANAGER TestSettingsManager,
            ILoggingControl loggingControl)
            : base(game)
        {
            m_Lock = new object();

            _llog = loggingControl;

            WaitForGamerTimeout = DEFAULT_WAIT_FOR_GAMER_TIMEOUT_MS;

            lock (m_Lock)
            {
                m_TestCommandExecutors = new List<TestExecutorComponent.CommandEntry>();

                m_TestCommandExecutors.Add(new CommandEntry("WaitSeconds", new ProcessTestCommand(WaitNumberOfSeconds), CommandKind.DeferredExecution));
                m_TestCommandExecutors.Add(new CommandEntry("WaitUntilScreenIsReady", new ProcessTestCommand(WaitUntilScreenIsReady), CommandKind.DeferredExecution));
                m_TestCommandExecutors.Add(new CommandEntry("WaitUntilScreenIsDoneGoingBack", new ProcessTestCommand(WaitUntilScreenIsDoneGoingBack), CommandKind.DeferredExecution));
                m_TestCommandExecutors.Add(new CommandEntry("WaitForGamer", new ProcessTestCommand(WaitUntilGamerIsSignedIn), CommandKind.DeferredExecution));

                m_TestCommandExecutors.Add(new CommandEntry("EnableAllLogging", new ProcessTestCommand(EnableAllLogging), CommandKind.ImmediateExecution));
                m_TestCommandExecutors.Add(new CommandEntry("DisableAllLogging", new ProcessTestCommand(DisableAllLogging), CommandKind.ImmediateExecution));
                m_TestCommandExecutors.Add(new CommandEntry("EnableCategory", new ProcessTestCommand(EnableCategory), CommandKind.ImmediateExecution));
                m_TestCommandExecutors.Add(new CommandEntry("DisableCategory", new ProcessTestCommand(DisableCategory), CommandKind.ImmediateExecution));

                m_TestCommandExecutors.Add(new CommandEntry("EnableCategoryLogging", new ProcessTestCommand(EnableCategoryLogging), CommandKind.ImmediateExecution));
                m_TestCommandExecutors.Add(new CommandEntry("DisableCategoryLogging", new ProcessTestCommand(DisableCategoryLogging), CommandKind.ImmediateExecution));
                
                // Get the list of tests to perform
                m_TestCommandList = TestSettingsManager.GetTestCommandList();

                // This must run before Update or ExecuteAndRemoveImmediateTasks, because both
                // treat the FindTestExecutor result as non-null.
                RemoveUnimplementedTests();

                // Immediate commands (logging switches) take effect now; the deferred ones stay.
                ExecuteAndRemoveImmediateTasks();

                m_bExecutingTests = false;

                m_Timer = null;

                m_iTimeToWaitUntilIsDoneMakingSelection = 0;

                m_bScreenNeedsToMakeSelection = false;

                m_szSelection = string.Empty;
            }
        }

        /// <summary>
        /// Runs every immediate command at once, in list order, and removes it, leaving only
        /// deferred commands. A handler returning false is retried in a tight loop, so an immediate
        /// handler must eventually return true.
        /// </summary>
        public void ExecuteAndRemoveImmediateTasks()
        {
            int iTestNumber = 0;
            while (iTestNumber < m_TestCommandList.Count)
            {
                CommandEntry TE = FindTestExecutor(m_TestCommandList[iTestNumber].szCommand);

                if (TE.Kind == CommandKind.ImmediateExecution)
                {
                    bool bResult = false;
                    do
                    {
                        // Only the first parameter is passed; a second ":"-separated value is
                        // stored but never read here.
                        bResult = TE.Handler(m_TestCommandList[iTestNumber].szParam[0]);

                    } while (bResult == false);

                    // Removing shifts the next entry into this index, so the index is not
                    // advanced.
                    m_TestCommandList.RemoveAt(iTestNumber);
                    // don't increment iTestNumber
                }
                else if (TE.Kind == CommandKind.DeferredExecution)
                {
                    // Leave this in the list
                    iTestNumber++;
                }
            }
        }

        /// <summary>
        /// Restarts the scan after each removal, because removing from a list during foreach would
        /// invalidate the enumerator.
        /// </summary>
        private void RemoveUnimplementedTests()
        {
            bool bDoneRemovingBadTests = false;
            // Remove unimplemented tests
            do
            {
                bDoneRemovingBadTests = false;
                foreach (TESTCOMMANDSTRING TCS in m_TestCommandList)
                {
                    if (!this.IsTestImplemented(TCS))
                    {
                        m_TestCommandList.Remove(TCS);
                        bDoneRemovingBadTests = true;
                        break;
                    }
                }
            } while (bDoneRemovingBadTests);
        }

        private bool IsTestImplemented(TESTCOMMANDSTRING inTestCommandString)
        {
            foreach (CommandEntry TE in m_TestCommandExecutors)
            {
                if (HELPGENERIC.StringsAreIdenticalI(TE.Name, inTestCommandString.szCommand))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Assume all loading is done and start the test
        /// </summary>
        public void Start()
        {
            lock (m_Lock)
            {
                // Restarting sets the index back to the first step without clearing the current
                // timer or flags.
                m_iNextTestToExecute = 0;

                m_bExecutingTests = true;

            }
        }



        public override void Initialize()
        {
            base.Initialize();

            // Initializing should be all we need to do, for now
            Start();
        }

        /// <summary>
        /// Returns null for unknown names; callers rely on RemoveUnimplementedTests having dropped
        /// those entries.
        /// </summary>
        private CommandEntry FindTestExecutor(string inCommand)
        {
            for (int i = 0; i < m_TestCommandExecutors.Count; i++)
            {
                if (HELPGENERIC.StringsAreIdenticalI(m_TestCommandExecutors[i].Name, inCommand))
                    return m_TestCommandExecutors[i];
            }
            // shouldn't get here
            return null;
        }

        #endregion

        #region Update, looping, etc.

        /// <summary>
        /// At preset intervals, execute a new step of the tests defined in m_TestCommandList
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            lock (m_Lock)
            {
                // Once the index passes the end of the list, Update does nothing more, so the
                // script runs only once.
                if (m_iNextTestToExecute < m_TestCommandList.Count())
                {
                    CommandEntry TE = FindTestExecutor(m_TestCommandList[m_iNextTestToExecute].szCommand);

                    // Advances only when the handler reports completion; otherwise the same step
                    // is called again next frame.
                    if (TE.Handler(m_TestCommandList[m_iNextTestToExecute].szParam[0]))
                        m_iNextTestToExecute++;
                }
                base.Update(gameTime);
            }
        }

        #endregion


        #region Interaction with various other components

        /// <summary>
        /// Called by the screen when it has responded that it's done making it's selection
        /// </summary>
        public void ScreenIsDoneMakingSelection()
        {
            lock (m_Lock)
            {
                m_bScreenNeedsToMakeSelection = false;
            }
        }

        /// <summary>
        /// Used to know if a screen needs to make a selection and go back
        /// Returns the selection, or null when there's nothing to do
        /// </summary>
        /// <returns></returns>
        public string ScreenNeedsToMakeSelection()
        {
            lock (m_Lock)
            {
                if (m_bScreenNeedsToMakeSelection)
                {
                    return m_szSelection;
                }
            }
            return null;
        }

        /// <summary>
        /// Called by the screen when it has responded that it's done going back
        /// </summary>
        public void ScreenIsDoneGoingBack()
        {
            lock (m_Lock)
            {
                m_bScreenNeedsToGoBack = false;
            }
        }


        /// <summary>
        /// Used to know if a screen needs to go back
        /// </summary>
        /// <returns></returns>
        public bool ScreenNeedsToGoBack()
        {
            lock (m_Lock)
            {
                if (m_bScreenNeedsToGoBack)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion


        #region Test cases

        /// <summary>
        /// The first call only starts the timer and reads the timeout, so the gamer check begins on
        /// the next frame. A parameter that does not parse falls back to WaitForGamerTimeout.
        /// </summary>
        bool WaitUntilGamerIsSignedIn(string szTimeoutMS)
        {
            if (m_Timer == null)
            {
                m_Timer = new EvriVia.PureHelpers.Timer();
                // Use the given timeout, or the default one if none could be read
                if (!HELPGENERIC.TryParseStringToInt(szTimeoutMS, out m_iTimeToWaitUntilIsDoneMakingSelection))
                    m_iTimeToWaitUntilIsDoneMakingSelection = WaitForGamerTimeout;
                return false;
            }

            bool bAdvanceToNext = false;
            // The timeout is checked before the gamer lookup, so an expired wait moves on even if
            // nobody is signed in.
            if (m_Timer.GetElapsedMS() > m_iTimeToWaitUntilIsDoneMakingSelection)
                bAdvanceToNext = true;
            else
            {
                // Stop waiting as soon as a gamer is signed in
                SignedInGamer gamer = HELPGAMER.FindEligibleSignedInGamer();
                if (gamer != null)
                    bAdvanceToNext = true;
            }

            // Advance to next test
            if (bAdvanceToNext)
            {
                // Clearing the timer makes the next wait step start fresh, because every wait
                // handler treats a null timer as its first call.
                m_iTimeToWaitUntilIsDoneMakingSelection = 0;
                m_Timer = null;
                return true;
            }
            // Don't advance to next test yet
            return false;
        }



        /// <summary>
        /// Returns true when timer is done
        /// </summary>
        /// <returns></returns>
        bool WaitNumberOfSeconds(string szParam)
        {
            // The first call reads the wait length, szParam seconds (0 if it does not parse).
            if (m_Timer == null)
            {
                m_Timer = new EvriVia.PureHelpers.Timer();
                int iSeconds;
                HELPGENERIC.TryParseStringToInt(szParam, out iSeconds);
                m_iTimeToWaitBeforeExecutingNextTest = iSeconds * 1000;
                return false;
            }
            else
            {
                // Uses strict greater-than, so the step completes on the first check after the
                // wait has passed.
                if (m_Timer.GetElapsedMS() > m_iTimeToWaitBeforeExecutingNextTest)
                {
                    m_Timer = null;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }


        /// <summary>
        /// Returns true when the screen is done making its selection
        /// </summary>
        /// <returns></returns>
        bool WaitUntilScreenIsReady(string szSelection)
        {
            // The first call publishes the selection for screens to poll through
            // ScreenNeedsToMakeSelection. It waits until the screen calls
            // ScreenIsDoneMakingSelection or about 1000 seconds have passed.
            if (m_Timer == null)
            {
                m_Timer = new EvriVia.PureHelpers.Timer();
                m_iTimeToWaitUntilIsDoneMakingSelection = 1000000;  // Wait a crazy amount of time
                m_szSelection = szSelection;

                // Replace underscore spaces with real spaces for controller navigation
                m_szSelection = m_szSelection.Replace('_', ' ');

                m_bScreenNeedsToMakeSelection = true;
                return false;
            }

            bool bAdvanceToNext = false;
            if (m_Timer.GetElapsedMS() > m_iTimeToWaitUntilIsDoneMakingSelection)
                bAdvanceToNext = true;

            // If the screen tells us it's done, stop waiting
            if (m_bScreenNeedsToMakeSelection == false)
                bAdvanceToNext = true;

            // Advance to next test
            if (bAdvanceToNext)
            {
                m_iTimeToWaitUntilIsDoneMakingSelection = 0;
                m_Timer = null;
                // Clears the selection so no stale text remains after the step.
                m_szSelection = string.Empty;
                return true;
            }

            // Don't advance to next test yet
            return false;
        }




        /// <summary>
        /// Returns true when the screen is done going back
        /// </summary>
        /// <returns></returns>
        bool WaitUntilScreenIsDoneGoingBack(string szIgnored)
        {
            // Raises the go-back flag, which screens poll through ScreenNeedsToGoBack, and waits
            // for ScreenIsDoneGoingBack or the long timeout.
            if (m_Timer == null)
            {
                m_Timer = new EvriVia.PureHelpers.Timer();
                m_iTimeToWaitUntilIsDoneMakingSelection = 1000000;  // Wait a crazy amount of time
                // Start trying to move the screen back
                m_bScreenNeedsToGoBack = true;
                return false;
            }

            bool bAdvanceToNext = false;
            if (m_Timer.GetElapsedMS() > m_iTimeToWaitUntilIsDoneMakingSelection)
                bAdvanceToNext = true;

            // If the screen tells us it's done, stop waiting
            if (m_bScreenNeedsToGoBack == false)
                bAdvanceToNext = true;

            // Advance to next test
            if (bAdvanceToNext)
            {
                m_iTimeToWaitUntilIsDoneMakingSelection = 0;
                m_Timer = null;
                return true;
            }
            // Don't advance to next test yet
            return false;
        }
        #endregion

        #region Logging

        // Enable all logging
        private bool EnableAllLogging(string szIgnored)
        {
            _llog.EnableAllCategories();
            return true;
        }

        // Disable all logging
        private bool DisableAllLogging(string szIgnored)
        {
            _llog.DisableAllCategories();
            return true;
        }

        // Enable a category
        private bool EnableCategory(string sz)
        {
            _llog.EnableCategory(sz);
            return true;
        }

        // Disable a category
        private bool DisableCategory(string sz)
        {
            _llog.DisableCategory(sz);
            return true;
        }

        // Enable category logging
        private bool EnableCategoryLogging(string sz)
        {
            // The parameter is ignored; this turns category-based logging on as a whole.
            _llog.EnableCategoryLogging();
            return true;
        }

        // Disable category logging
        private bool DisableCategoryLogging(string sz)
        {
            _llog.DisableCategoryLogging();
            return true;
        }

        #endregion
    }
}
