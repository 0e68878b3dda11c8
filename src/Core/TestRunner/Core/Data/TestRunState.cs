namespace Telerik.JustCode.TestRunner.Core.Data
{
    /// <summary>
    /// The outcome of a test or of a test assembly.
    /// </summary>
    public enum TestRunState
    {
        Passed,
        Failed,
        Error
    }
}
