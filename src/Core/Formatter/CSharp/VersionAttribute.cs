using System;

namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// The version of the formatter a segment formatter was written for.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class VersionAttribute : Attribute
    {
        public VersionAttribute(int year, int month, int build)
        {
            this.Year = year;
            this.Month = month;
            this.Build = build;
        }

        public int Year { get; private set; }

        public int Month { get; private set; }

        public int Build { get; private set; }
    }
}
