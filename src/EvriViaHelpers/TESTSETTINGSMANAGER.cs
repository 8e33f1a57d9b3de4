/*
 * Turns text lines from a settings file or from command-line arguments into two results: overrides
 * of the TESTPARAMS defaults, and an ordered list of TESTCOMMANDSTRING test steps.
 * ParseAndStoreCommandLineParams is the entry point. It runs ParseTestSettingsFile, which is
 * compiled in only for DEBUG builds, and that method offers each line to IsCommandLine first. Only
 * a line that matches no known parameter name is split into a test step. All name matching is a
 * case-insensitive substring test. GetTestParams and GetTestCommandList hand out the live objects
 * rather than copies.
 */
namespace EvriVia.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using EvriVia.PureHelpers;
    using Microsoft.Xna.Framework.Net;
    using System.Diagnostics;

    /// <summary>
    /// Default test settings; each field keeps its value unless a parsed line overrides it.
    /// </summary>
    public class TESTPARAMS
    {
        public string m_szStorageAbstractionFolder;

        public bool m_bUseRefRast;
        public int m_iRefWidth;
        public int m_iRefHeight;

        public double m_fTimingFactor;

        /// <summary>
        /// Changed only by a session-type line whose value matches one of the four session-type
        /// constants.
        /// </summary>
        public NetworkSessionType m_NetworkSessionType;

        public TESTPARAMS()
        {
            m_szStorageAbstractionFolder = "CALRIVAN-TrialTesting";

            m_bUseRefRast = false;
            m_iRefWidth = 640;
            m_iRefHeight = 480;

            m_fTimingFactor = 1.0;

            m_NetworkSessionType = NetworkSessionType.SystemLink;
        }
    }

    /// <summary>
    /// Parses command-line parameters passed in to the program
    /// </summary>
    public class TESTSETTINGSMANAGER
    {
        // Everything inside here that needs to be referenced externally...
        TESTPARAMS m_TestParams;

        /// <summary>
        /// Test steps in the order their lines were read.
        /// </summary>
        List<TESTCOMMANDSTRING> m_TestCommandList;

        // Has initialization been done?
        bool m_bInitialized;


        public TESTSETTINGSMANAGER()
        {
            m_TestParams = new TESTPARAMS();

            m_TestCommandList = new List<TESTCOMMANDSTRING>();
            m_bInitialized = false;
        }

        /// <summary>
        /// Tries the known parameter names in a fixed order, and the first match consumes the line.
        /// Returns true when the line was a parameter. An int or double value that fails to parse
        /// makes that check return false. The line then falls through to later checks and may end
        /// up stored as a test step instead.
        /// </summary>
        private bool IsCommandLine(string Source)
        {
            // The value is read only into a non-null target, and it is ignored here. The name
            // being present is enough to turn reference rasterizing on.
            string szIgnored = string.Empty;
            if (ParseParamPerName(Source, TESTCOMMANDSTRING.g_szUseRefRast, ref szIgnored))
            {
                m_TestParams.m_bUseRefRast = true;
                return true;
            }
            if (ParseParamPerName(Source, TESTCOMMANDSTRING.g_szRefWidth, ref m_TestParams.m_iRefWidth))
            {
                return true;
            }
            if (ParseParamPerName(Source, TESTCOMMANDSTRING.g_szRefHeight, ref m_TestParams.m_iRefHeight))
            {
                return true;
            }
            // A line with this name but no divider sets the folder to null. Once the folder is
            // null, later lines can no longer write a value into it.
            if (ParseParamPerName(Source, TESTCOMMANDSTRING.g_szWorkingFolder, ref m_TestParams.m_szStorageAbstractionFolder))
            {
                return true;
            }
            if (ParseParamPerName(Source, TESTCOMMANDSTRING.g_szTimingFactor, ref m_TestParams.m_fTimingFactor))
            {
                return true;
            }

            // Preset to a non-null string so that a value can be captured. A line without a
            // divider leaves it null, which is why it is checked below.
            string szSessionType = TESTCOMMANDSTRING.g_szSessionTypeMatch;
            if (ParseParamPerName(Source, TESTCOMMANDSTRING.g_szSessionType, ref szSessionType))
            {
                if (szSessionType != null)
                {
                    // Lowercased before matching. A value that matches no case leaves the session
                    // type unchanged, but the line still counts as consumed.
                    switch (szSessionType.ToLower())
                    {
                        case TESTCOMMANDSTRING.g_szSessionTypeLocal:
                            m_TestParams.m_NetworkSessionType = NetworkSessionType.Local;
                            break;

                        case TESTCOMMANDSTRING.g_szSessionTypeSystem:
                            m_TestParams.m_NetworkSessionType = NetworkSessionType.SystemLink;
                            break;

                        case TESTCOMMANDSTRING.g_szSessionTypePlayer:
                            m_TestParams.m_NetworkSessionType = NetworkSessionType.PlayerMatch;
                            break;

                        case TESTCOMMANDSTRING.g_szSessionTypeRanked:
                            m_TestParams.m_NetworkSessionType = NetworkSessionType.Ranked;
                            break;
                    }
                }
                return true;
            }


            return false;
        }

        /// <summary>
        /// Splits on ':' so that part 0 becomes the command and the remaining parts fill szParam in
        /// order. Parameters is always assigned, even when false is returned.
        /// </summary>
        private bool ParseCommandBackIntoTESTCOMMANDSTRING(string source, out TESTCOMMANDSTRING Parameters)
        {
            TESTCOMMANDSTRING cs = new TESTCOMMANDSTRING();
            Parameters = cs;
            string szTestString = source;

            // Look for the param divider
            string[] szPartitionedString = szTestString.Split(':');
            if (szPartitionedString.Length == 0)
            {
                // Nothing to fill, returning
                return false;
            }

            // With g_iMaxCommandParams = 2, "a:b:c" (three parts) is accepted, while "a:b:c:d"
            // (four parts) is rejected and the line is dropped.
            if (szPartitionedString.Length > TESTCOMMANDSTRING.g_iMaxCommandParams + 1)
            {
                // Something is wrong
                return false;
            }

            // Command
            if (szPartitionedString.Length >= 1)
            {
                cs.szCommand = szPartitionedString[0];
            }

            // Parameters
            for (int i = 1; i < szPartitionedString.Length; i++)
            {
                // Slots with no matching part stay null, and GetWholeCommandString treats a null
                // slot as the end.
                cs.szParam[i - 1] = szPartitionedString[i];
            }

            Parameters = cs;
            return true;
        }


        /// <summary>
        /// Parse the test settings file
        /// </summary>
        /// <param name="szSettingsFile"></param>
        /// <param name="szCommandLineArgs"></param>
        [Conditional("DEBUG")]
        private void ParseTestSettingsFile(string szSettingsFile, string[] szCommandLineArgs)
        {
            // Load test settings from file
            if (szCommandLineArgs == null)
                szCommandLineArgs = new string[0];
            // An argument that contains the settings-file name together with the divider supplies
            // the path. Otherwise the empty result selects the default file.
            string szTestSettingsFile = CheckForSpecifiedParsedParams(szCommandLineArgs, TESTCOMMANDSTRING.g_szTestSettingsFile);
            if (szTestSettingsFile == string.Empty)
                szTestSettingsFile = HGTestExecutor.g_szDefaultTestSettingsFile;

            List<string> szTestCommands = null;

            // When the file exists, its lines are the only source of parameters and steps.
            // Otherwise each argument is split on CR and LF with empty pieces removed, so one
            // argument holding three lines yields three entries.
            if (HELPSTORAGE.FileExists(szTestSettingsFile))
                szTestCommands = HELPSTORAGE.ReadAllLinesFromFile(szTestSettingsFile);
            else
            {
                char[] szLineBreaks = new char[] { '\n', '\r' };
                szTestCommands = new List<string>();
                foreach (string s in szCommandLineArgs)
                {
                    string[] strlist = s.Split(szLineBreaks, System.StringSplitOptions.RemoveEmptyEntries);

                    szTestCommands.AddRange(strlist);
                }
            }

            TESTCOMMANDSTRING TC;
            // A line is stored as a step only if it is not a parameter and it splits into an
            // acceptable number of parts.
            foreach (string szTestString in szTestCommands)
            {
                if (IsCommandLine(szTestString) == false)
                {
                    if (ParseCommandBackIntoTESTCOMMANDSTRING(szTestString, out TC))
                        m_TestCommandList.Add(TC);
                }
            }
        }

        /// <summary>
        /// From command line or file, parse and store the test params and test steps on this object
        /// </summary>
        /// <param name="szSettingsFile"></param>
        /// <param name="szCommandLineArgs"></param>
        public void ParseAndStoreCommandLineParams(string szSettingsFile, string[] szCommandLineArgs)
        {
            ParseTestSettingsFile(szSettingsFile, szCommandLineArgs);

            // Set even in builds where the parsing call was compiled away.
            m_bInitialized = true;
        }


        /// <summary>
        /// Return any information pertinent to the tests command string
        /// </summary>
        /// <returns></returns>
        public List<TESTCOMMANDSTRING> GetTestCommandList()
        {
            // Returns the live list, so removals made by a caller change what this object holds.
            return m_TestCommandList;
        }

        public TESTPARAMS GetTestParams()
        {
            return m_TestParams;
        }

        /// <summary>
        /// Given a presplit source command line parameter, parse and return a specified string
        /// </summary>
        /// <param name="Source"></param>
        /// <param name="szReference"></param>
        /// <param name="ReturnParam"></param>
        /// <returns></returns>

        private bool ParseParamPerName(string Source, string szReference, ref string ReturnParam)
        {
            // Make things easier to compare
            string szSource = Source.ToLower();
            string szRef = szReference.ToLower();

            if (szSource.Contains(szRef))
            {
                // This is what we're looking for
                if (szSource.Contains(TESTCOMMANDSTRING.g_szParamDivider))
                {
                    // Yup, it's a command with a parameter
                    if (ReturnParam != null)
                    {
                        string szTemp = Source;
                        string[] szPartitioned = szTemp.Split(':');
                        ReturnParam = szPartitioned[1];
                    }
                    return true;
                }
                {
                    // Yup, it's a command without a parameter
                    ReturnParam = null;
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Find the integer value of the specified parameter on the command line
        /// </summary>
        /// <param name="_Source"></param>
        /// <param name="_Reference"></param>
        /// <param name="_ReturnParam"></param>
        /// <returns></returns>
        private bool ParseParamPerName(string _Source, string _Reference, ref int _ReturnParam)
        {
            string szTempStringHolder = string.Empty;
            if (ParseParamPerName(_Source, _Reference, ref szTempStringHolder))
            {
                int iValue;
                if (HELPGENERIC.TryParseStringToInt(szTempStringHolder, out iValue))
                {
                    _ReturnParam = iValue;
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Same flow as the int overload: on a failed parse the timing factor keeps its previous
        /// value, 1.0 by default.
        /// </summary>
        private bool ParseParamPerName(string _Source, string _Reference, ref double _ReturnParam)
        {
            string szTempStringHolder = string.Empty;
            if (ParseParamPerName(_Source, _Reference, ref szTempStringHolder))
            {
                double fValue;
                if (HELPGENERIC.TryParseStringToDouble(szTempStringHolder, out fValue))
                {
                    _ReturnParam = fValue;
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Given a presplit string, search for a reference value
        /// </summary>
        /// <param name="szParsedParams"></param>
        /// <param name="szItemToCheckFor"></param>
        /// <returns></returns>
        private string CheckForSpecifiedParsedParams(string[] szParsedParams, string szItemToCheckFor)
        {
            int i;
            string szLowerItemToCheckFor = szItemToCheckFor.ToLower();

            for (i = 0; i < szParsedParams.Length; i++)
            {
                string szLowerParamCheck = szParsedParams[i].ToLower();

                if (szLowerParamCheck.Contains(szLowerItemToCheckFor))
                {
                    if (szLowerParamCheck.Contains(TESTCOMMANDSTRING.g_szParamDivider))
                    {
                        // Found what we're looking for.
                        string[] szBigParamSplit = szParsedParams[i].Split(':');
                        return szBigParamSplit[1];
                    }
                }
            }
            return string.Empty;
        }
    }
}
