/// <summary>
/// Holds a single static ILogging reference, which stays null until something assigns it.
/// </summary>
internal static class LoggingHub
{
    public static EvriVia.PureHelpers.ILogging Logger;
}
