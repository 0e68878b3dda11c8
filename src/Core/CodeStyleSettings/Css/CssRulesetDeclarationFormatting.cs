namespace Telerik.JustCode.CodeStyleSettings.Css
{
    /// <summary>
    /// Whether the declarations of a rule set go on new lines or stay on the rule's line. Names that mean the same
    /// layout share a value.
    /// </summary>
    public enum CssRulesetDeclarationFormatting
    {
        PreserveManual = 0,
        Ignore = PreserveManual,
        Expand = PreserveManual,

        PlaceOnNewLine = 1,
        OneDeclarationPerLine = PlaceOnNewLine,

        PlaceOnSameLine = 2,
        OnOneLine = PlaceOnSameLine,
    }
}
