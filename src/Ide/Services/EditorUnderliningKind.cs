namespace Telerik.JustCode.Services
{
    /// <summary>
    /// What an editor underlining marks, which decides how the editor shows it. The colour kinds that the LESS
    /// colorization sets (Css...Color, LessVariableColor) are the ones that the editor's LESS taggers read (Less...).
    /// </summary>
    public enum EditorUnderliningKind
    {
        None,
        Chain,
        ColorHint,
        ConstantIdentifier,
        CssColorHashColor,
        CssCommentColor,
        CssDimensionColor,
        CssImportantColor,
        CssKeywordColor,
        CssNumberColor,
        CssPropertyNameColor,
        CssPropertyValueColor,
        CssPseudoSelectorColor,
        CssSelectorColor,
        CssStringColor,
        CyclomaticComplexity,
        DeadCodeError,
        DeadCodeWarning,
        DownArrow,
        EventIdentifier,
        ExtensionMethodIdentifier,
        FieldIdentifier,
        IdeErrorMarker,
        LessVariableColor,
        LocalVariableIdentifier,
        MethodIdentifier,
        OutliningRegion,
        ParameterHint,
        ParameterIdentifier,
        ReadUsage,
        ReferenceErrorUnderline,
        StructuralHighlighting,
        SyntaxError,
        UpArrow,
        WriteUsage,
        LessColorHash = CssColorHashColor,
        LessComment = CssCommentColor,
        LessDimension = CssDimensionColor,
        LessImportant = CssImportantColor,
        LessKeyword = CssKeywordColor,
        LessNumber = CssNumberColor,
        LessPropertyName = CssPropertyNameColor,
        LessPropertyValue = CssPropertyValueColor,
        LessPseudoSelector = CssPseudoSelectorColor,
        LessSelector = CssSelectorColor,
        LessString = CssStringColor,
        LessVariable = LessVariableColor
    }
}
