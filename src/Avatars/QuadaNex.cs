namespace QuadaNex
{
    /// <summary>
    /// Log levels of DebugLogger.Log: higher is more verbose, as ILogging's levels are (the default
    /// level 2 shows Debug and hides Verbose).
    /// </summary>
    public enum verbositylevels
    {
        Debug = 2,
        Verbose = 3
    }
}
