namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// The names of the export metadata of the segment formatters.
    /// </summary>
    internal static class MetadataKeys
    {
        public const string TargetMonitoringLevelMetadataName = "TargetMonitoringLevel";

        public const string FormatCodeSchemeMetadataName = "FormatCodeScheme";
    }
}
