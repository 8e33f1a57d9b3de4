using EvriVia.PureHelpers;

static class DebugLogger
{
    #region Public Fields

    /// <summary>
    /// Starts null, so assign it before any code logs through it.
    /// </summary>
    public static ILogging Logger;

    #endregion Public Fields
}
