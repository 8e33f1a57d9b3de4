using EvriVia.PureHelpers;

static class DebugLogger
{
    const string szCategory = "Avatars";

    #region Public Fields

    /// <summary>
    /// Starts null, so assign it before any code logs through it.
    /// </summary>
    public static ILogging Logger;

    #endregion Public Fields

    /// <summary>
    /// The one logger of this assembly, set by InitAvatars.SetLogging; Assertions, bj and indenter
    /// are the same logger under the names their callers use.
    /// </summary>
    public static ILogging logging
    {
        get { return Logger; }
        set { Logger = value; }
    }

    public static ILogging Assertions
    {
        get { return Logger; }
    }

    public static ILogging bj
    {
        get { return Logger; }
    }

    public static ILogging indenter
    {
        get { return Logger; }
    }

    public static void Log(int iLevel, string szString)
    {
        Logger.WriteLine(szCategory, iLevel, szString);
    }

    public static void Log(QuadaNex.verbositylevels level, string szString)
    {
        Logger.WriteLine(szCategory, (int)level, szString);
    }

    public static void Write(int iLevel, string szString)
    {
        Logger.WriteLine(szCategory, iLevel, szString);
    }

    public static void WriteLine(int iLevel, string szString)
    {
        Logger.WriteLine(szCategory, iLevel, szString);
    }
}
