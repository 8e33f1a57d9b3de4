namespace EvriVia.Helpers
{
    /// <summary>
    /// Settings shared by the test executor.
    /// </summary>
    public static class HGTestExecutor
    {
        /// <summary>
        /// Title file read for test steps when the command line names no TestSettingsFile; when it
        /// is absent the command-line arguments are the steps.
        /// </summary>
        public static string g_szDefaultTestSettingsFile = "TestSettings.txt";
    }
}
