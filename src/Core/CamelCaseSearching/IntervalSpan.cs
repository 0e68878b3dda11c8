namespace Telerik.JustCode.CamelCaseSearching
{
    /// <summary>
    /// A part of a text that a camel-case search matched: from Start up to End, exclusive.
    /// </summary>
    public struct IntervalSpan
    {
        public int Start { get; set; }

        public int End { get; set; }
    }
}
