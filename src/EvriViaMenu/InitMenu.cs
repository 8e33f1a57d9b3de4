namespace EvriVia.Menu
{
    public static class InitMenu
    {
        /// <summary>
        /// Replaces the shared logger on MenuLog used by the framework helpers.
        /// </summary>
        public static void SetLogging(PureHelpers.ILogging log)
        {
            MenuLog.log = log;
        }
    }
}
