/*
 * Holds one shared ILogging reference for this assembly, null until assigned.
 */
using EvriVia.PureHelpers;

internal static class LogContext
{
    public static ILogging Logger;
}
