namespace Telerik.CyteTia.Common.Logging
{
    public interface ILogWriter
    {
        void WriteLine(string message);
    }
}
