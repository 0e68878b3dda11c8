/*
 * Minimal sink that accepts one text line per call.
 */
namespace Telerik.JustCode.Common.Logging
{
    public interface ILogWriter
    {
        void WriteLine(string message);
    }
}
