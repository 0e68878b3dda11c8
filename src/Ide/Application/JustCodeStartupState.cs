namespace Telerik.JustCode.Application
{
    /// <summary>
    /// The steps of the IDE's start that the application waits for before it starts.
    /// </summary>
    public enum JustCodeStartupState
    {
        /// <summary>
        /// The package has seen the shell leave its zombie state and has run its startup.
        /// </summary>
        PackageLoaded
    }
}
