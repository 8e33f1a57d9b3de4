namespace EvriVia.Helpers
{
    /// <summary>
    /// The option and command names TESTSETTINGSMANAGER looks for on the command line or in the
    /// settings file; names are matched case-insensitively, as substrings.
    /// </summary>
    public partial class TESTCOMMANDSTRING
    {
        // Splits a line into "Command:param1:param2"
        public static string g_szParamDivider = ":";

        // Run options
        public static string g_szTestSettingsFile = "TestSettingsFile";
        public static string g_szUseRefRast = "UseRefRast";
        public static string g_szRefWidth = "RefWidth";
        public static string g_szRefHeight = "RefHeight";
        public static string g_szWorkingFolder = "WorkingFolder";
        public static string g_szTimingFactor = "TimingFactor";
        public static string g_szSessionType = "SessionType";

        // Starting value of a session type read from its option line; any non-null value lets the
        // parameter be read into it.
        public static string g_szSessionTypeMatch = string.Empty;

        // Session type values, compared with the lower-cased parameter
        public const string g_szSessionTypeLocal = "local";
        public const string g_szSessionTypeSystem = "systemlink";
        public const string g_szSessionTypePlayer = "playermatch";
        public const string g_szSessionTypeRanked = "ranked";
    }
}
