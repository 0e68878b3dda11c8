namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// The formatting scheme a segment formatter belongs to (export metadata).
    /// </summary>
    internal enum CodeFormatScheme
    {
        Default,
    }
}
