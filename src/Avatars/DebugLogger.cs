/*
 * Forwards messages under the fixed "Avatars" category to one shared ILogging instance, which must
 * be assigned before any call.
 */
using EvriVia.PureHelpers;

static class DebugLogger
{
    const string szCategory = "Avatars";

    #region Public Fields

    /// <summary>
    /// Left null, every method throws NullReferenceException.
    /// </summary>
    public static ILogging Logger;

    #endregion Public Fields

    public static void Log(int iLevel, string szString)
    {
        Logger.WriteLine(szCategory, iLevel, szString);
    }

    public static void Log(QuadaNex.verbositylevels level, string szString)
    {
        // The enum value is cast to its integer level.
        Logger.WriteLine(szCategory, (int)level, szString);
    }

    /// <summary>
    /// Also writes a full line.
    /// </summary>
    public static void Write(int iLevel, string szString)
    {
        Logger.WriteLine(szCategory, iLevel, szString);
    }

    public static void WriteLine(int iLevel, string szString)
    {
        Logger.WriteLine(szCategory, iLevel, szString);
    }
}
