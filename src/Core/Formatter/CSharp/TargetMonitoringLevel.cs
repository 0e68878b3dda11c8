namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// How closely a segment formatter follows the text of its nodes (export metadata).
    /// </summary>
    internal enum TargetMonitoringLevel
    {
        Verbatim,
    }
}
