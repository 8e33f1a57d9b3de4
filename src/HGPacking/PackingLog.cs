/// <summary>
/// Holds one process-wide logger, null until InitPacking.SetLogging assigns it.
/// </summary>
internal static class PackingLog
{
    public static EvriVia.PureHelpers.ILogging Logger;
}
