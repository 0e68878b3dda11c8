namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// The contract under which segment formatters of array constructs are exported.
    /// </summary>
    internal interface ICSCodeSegmentFormatter
    {
    }
}
