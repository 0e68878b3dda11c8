namespace Telerik.JustCode.CodeStyleSettings.Common
{
    /// <summary>
    /// Where a brace is placed. The settings, the option pages, the typing assistants and the formatters name the
    /// positions differently; names that mean the same position share a value. The formatting engine acts on the
    /// three layouts: the brace at the end of the line (EndOfLine), on its own line (AllmanStyle) and on its own
    /// line indented (AllmanContentStyle).
    /// </summary>
    public enum BracePosition
    {
        EndOfLine = 0,
        SameLine = EndOfLine,
        Same = EndOfLine,
        None = EndOfLine,
        Auto = EndOfLine,
        BracePosition2Identation = EndOfLine,
        OpenLineWithOpenBraceOnCurrentIndentation = EndOfLine,

        AllmanStyle = 1,
        NextLine = AllmanStyle,
        NewLine = AllmanStyle,
        OnNewLine = AllmanStyle,
        OwnLine = AllmanStyle,
        BothOnSeparateLine = AllmanStyle,
        BeginningOfLine = AllmanStyle,
        BracePosition1 = AllmanStyle,
        OpenLineWithCloseBraceOnSameIndentationAsStatement = AllmanStyle,

        AllmanContentStyle = 2,
        NextLineIndented = AllmanContentStyle,
        NewLineIndented = AllmanContentStyle,
        PlaceLonely = AllmanContentStyle,
        CurrentIndexOnBrokenLine = AllmanContentStyle,
        TheSameAsOpenBrace = AllmanContentStyle,
        OpenLineWithOpenBraceIndendentedFromOpenBrace = AllmanContentStyle,

        /// <summary>Keeps the brace where it is.</summary>
        UseExisting = 3,

        /// <summary>On the same line, separated by exactly one space.</summary>
        ExactlyOneWhitespace = 4,
    }
}
