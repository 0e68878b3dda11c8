using System;

namespace Telerik.JustCode
{
    /// <summary>
    /// The IDE's version as its automation object reports it ("12.0", "17.0"...).
    /// </summary>
    public class VisualStudioVersion
    {
        /// <summary>
        /// The "VisualStudioTargetVersion" part metadata flag of the IDE 2010 (major version 10).
        /// </summary>
        public const int Vs10 = 1;

        public VisualStudioVersion(int majorVersion, int minorVersion)
        {
            this.MajorVersion = majorVersion;
            this.MinorVersion = minorVersion;
        }

        public int MajorVersion { get; private set; }

        public int MinorVersion { get; private set; }

        /// <summary>
        /// The name users know the version by: major 12 is "Visual Studio 2013". A major version
        /// without a release year here keeps its number, e.g. "Visual Studio 13.0".
        /// </summary>
        public string FriendlyName
        {
            get
            {
                string year = GetReleaseYear(this.MajorVersion);
                return "Visual Studio " + (year ?? this.MajorVersion + "." + this.MinorVersion);
            }
        }

        /// <summary>
        /// Reads a version string such as "17.0"; anything else gives version 0.0.
        /// </summary>
        public static VisualStudioVersion Parse(string version)
        {
            Version parsed;
            if (version != null && Version.TryParse(version, out parsed))
            {
                return new VisualStudioVersion(parsed.Major, parsed.Minor);
            }

            return new VisualStudioVersion(0, 0);
        }

        private static string GetReleaseYear(int majorVersion)
        {
            switch (majorVersion)
            {
                case 8: return "2005";
                case 9: return "2008";
                case 10: return "2010";
                case 11: return "2012";
                case 12: return "2013";
                case 14: return "2015";
                case 15: return "2017";
                case 16: return "2019";
                case 17: return "2022";
                default: return null;
            }
        }
    }
}
