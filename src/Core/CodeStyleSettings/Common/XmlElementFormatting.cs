namespace Telerik.JustCode.CodeStyleSettings.Common
{
    /// <summary>
    /// Whether an XML element and its content go on one line or on separate lines. Names that mean the same layout
    /// share a value.
    /// </summary>
    public enum XmlElementFormatting
    {
        PreserveManual = 0,
        NotSet = PreserveManual,

        OneLine = 1,
        OnOneLine = OneLine,

        Separate = 2,
        Expand = Separate,
    }
}
