namespace Telerik.JustCode
{
    /// <summary>
    /// The IDE the program runs in. The application core sets it from the IDE's automation
    /// object when the package hands itself over; a process that never sets it (the engine
    /// process, tests) sees version 0.0 and an empty edition.
    /// </summary>
    public static class JCEnvironment
    {
        private static VisualStudioVersion visualStudioVersion = new VisualStudioVersion(0, 0);
        private static string visualStudioEdition = string.Empty;

        public static VisualStudioVersion VisualStudioVersion
        {
            get { return visualStudioVersion; }
            set { visualStudioVersion = value ?? new VisualStudioVersion(0, 0); }
        }

        /// <summary>
        /// The edition name the IDE reports, e.g. "Ultimate" or "Professional".
        /// </summary>
        public static string VisualStudioEdition
        {
            get { return visualStudioEdition; }
            set { visualStudioEdition = value ?? string.Empty; }
        }
    }
}
