namespace Telerik.JustCode.CodeStyleSettings.Common
{
    /// <summary>
    /// How the attributes of an XML start tag are laid out. Names that mean the same layout share a value.
    /// </summary>
    public enum XmlAttributeFormatting
    {
        PreserveManual = 0,
        DoNotChange = PreserveManual,
        None = PreserveManual,

        PutEachAttributeOnSeparateLine = 1,
        OnOwnLinesRestAtOwnLine = PutEachAttributeOnSeparateLine,

        PutAllAttributesOnSingleLine = 2,
        SingleLine = PutAllAttributesOnSingleLine,
    }
}
