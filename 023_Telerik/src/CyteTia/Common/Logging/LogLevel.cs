/*
 * Severity categories that handlers use to decide which messages to write.
 */
namespace Telerik.JustCode.Common.Logging
{
    public enum LogLevel
    {
        Info,
        Verbose,
        Error,
        Silent
    }
}
