using System;
using System.IO;

namespace Telerik.JustCode.Common
{
    /// <summary>
    /// The folders and names the program keeps its files under. The IDE package sets the home
    /// directory; every folder has a default, so a process that never sets one still works.
    /// </summary>
    public static class JustCodeConfig
    {
        private const string ProductFolderName = "IdeExtension";

        private static string homeDirectory;
        private static string roamingUserDirectory;
        private static string mefCacheDirectory;
        private static string logDirectory;
        private static string notReportedExceptionsDirectory;

        public const string ExtensionsFolderName = "Extensions";

        public const string JustCodeLogFileExtension = ".log";

        /// <summary>
        /// Where the program's assemblies are; by default the folder of this assembly.
        /// </summary>
        public static string JustCodeHomeDirectory
        {
            get { return homeDirectory ?? Path.GetDirectoryName(typeof(JustCodeConfig).Assembly.Location); }
            set { homeDirectory = value; }
        }

        /// <summary>
        /// The user's settings and application state; by default under the roaming application data folder.
        /// </summary>
        public static string JustCodeRoamingUserDirectory
        {
            get { return roamingUserDirectory ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ProductFolderName); }
            set { roamingUserDirectory = value; }
        }

        /// <summary>
        /// The composition cache files; by default under the local application data folder.
        /// </summary>
        public static string JustCodeMefCacheDirectory
        {
            get { return mefCacheDirectory ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ProductFolderName, "MefCache"); }
            set { mefCacheDirectory = value; }
        }

        public static string JustCodeLogDirectory
        {
            get { return logDirectory ?? Path.Combine(JustCodeRoamingUserDirectory, "Logs"); }
            set { logDirectory = value; }
        }

        public static string JustCodeNotReportedExceptionsDirectory
        {
            get { return notReportedExceptionsDirectory ?? Path.Combine(JustCodeLogDirectory, "NotReportedExceptions"); }
            set { notReportedExceptionsDirectory = value; }
        }
    }
}
