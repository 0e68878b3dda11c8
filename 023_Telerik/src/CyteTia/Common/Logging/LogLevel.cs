namespace Telerik.CyteTia.Common.Logging
{
    public enum LogLevel
    {
        Info,
        Verbose,
        Error,
        Silent
    }
}
