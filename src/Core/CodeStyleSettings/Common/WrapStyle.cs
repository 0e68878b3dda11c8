using System;

namespace Telerik.JustCode.CodeStyleSettings.Common
{
    /// <summary>
    /// How the elements of a construct (arguments, parameters, operands...) are wrapped, and how a wrapped element
    /// is indented. The settings, the option pages and the wrapping providers of each language name the flags
    /// differently; names that mean the same flag share a value. Values are stored by name.
    /// </summary>
    [Flags]
    public enum WrapStyle
    {
        None = 0,
        Ignore = None,
        DontWrap = None,
        NoWrap = None,

        /// <summary>Never wrap; wrapped elements are unwrapped.</summary>
        DoNotWrap = 1,
        SingleLine = DoNotWrap,
        NeverUnwrap = DoNotWrap,

        /// <summary>Wrap an element when its line exceeds the maximum line length.</summary>
        IfNeeded = 2,
        WhenNeeded = IfNeeded,
        Wrap = IfNeeded,
        WrapIfLong = IfNeeded,
        CheckForMaxLineLength = IfNeeded,
        NoComplexWrap = IfNeeded,
        NewLine = IfNeeded,

        /// <summary>All elements or none: the elements are unwrapped first, and once one is wrapped the following ones are too.</summary>
        DoNotChange = 4,
        SmartWrap = DoNotChange,
        UnwrapAllAPriory = DoNotChange,
        EachOnSeparateLine = DoNotChange,
        WrapAllElementsOrLeaveAsIs = DoNotChange,

        WrapAllWhenNeeded = IfNeeded | DoNotChange,
        MultilineIndented = WrapAllWhenNeeded,

        /// <summary>Always wrap (the second element; with DoNotChange every element).</summary>
        Multiline = 8,

        /// <summary>The first element is wrapped as well.</summary>
        SameAsInitial = 16,
        FirstIncluded = SameAsInitial,
        WrapFirstElementIfMultipleElementsAreNotWrapped = SameAsInitial,

        /// <summary>A wrapped element is indented by one indentation unit.</summary>
        Indent = 32,
        Indented = Indent,
        IndentSize = Indent,
        IndentByIndentSize = Indent,
        IndentOnTabStops = Indent,
        SpecificIndentSize = Indent,
        IndentOnce = Indent,
        IndentMask = Indent,
        IndentFromSegmentStart = Indent,
        DoubleBehindIndent = Indent,
        ExplicitlyIndented = Indent,
        SwitchToIndented = Indent,
        WrapAndIndent = Indent,
        WrapIndented = Indent,
        BraceShiftIndent = Indent,
        NewLineIndentTaskAfterNode = Indent,
        ChopDownIfLongElseNarrow = Indent,
        MultilineIndentProperties = Indent,
        WrapExceedingEmbedded = Indent,
        AlwaysWrap = Indent,
        WrapAlways = Indent,
        WrapOneOrMore = Indent,
        AllWrapped = Indent,
        AlignBySpaces = Indent,
        WrapAndIndentExceptFirstElementIfWrapped = Indent,
        WrapIfAllElementsExceedMaxLineLength = Indent,
        AlignWrappedElementsWithFirstElement = Indent,

        /// <summary>A wrapped element is aligned at the column of the first element.</summary>
        IndentAtColumn = 64,
        Aligned = IndentAtColumn,
        AtColumn = IndentAtColumn,
        AlignToColumn = IndentAtColumn,
        IndentOnColumn = IndentAtColumn,
        IndentAtColumnAlignment = IndentAtColumn,
        AlignedWithColumn = IndentAtColumn,
        AllOnOnePlace = IndentAtColumn,
        WrapOnColumn = IndentAtColumn,
        WrapAndAlign = IndentAtColumn,
        AlignVertically = IndentAtColumn,
        AlignWithBracket = IndentAtColumn,
        AlignWithBraketMask = IndentAtColumn,
        AlignWithCustomIndentation = IndentAtColumn,
        FixedIndentation = IndentAtColumn,
        KeepFirstWrapOnNewLine = IndentAtColumn,
        NewLineAlignOnTokenAfterNode = IndentAtColumn,
        ChopDownIfLongElseChop = IndentAtColumn,
        IndentToFirstElement = IndentAtColumn,
        IndentUnderOpenParenthesis = IndentAtColumn,
        AlignWithFirstArgument = IndentAtColumn,
        AlignExceedingEmbedded = IndentAtColumn,
        CutAtHardcodedColumn = IndentAtColumn,
        IndentByExtendsKeywordColumn = IndentAtColumn,
        ElementsNotWrappedIndentAtColumn = IndentAtColumn,
        WrapAfterOpening = IndentAtColumn,
        WrapIfLongerThanMaxLineWidth = IndentAtColumn,
        WrapIfLineWouldExceedMaxLineLength = IndentAtColumn,
        WrapAlignedWithFirstElement = IndentAtColumn,
        WrapAndIndentAlignWithFirstElement = IndentAtColumn,
        AlignWrappedElementsWithPreviousDeclarationElement = IndentAtColumn,

        /// <summary>
        /// The first element keeps the wrap it had: the elements are then aligned after the opening token
        /// (parenthesis, bracket, brace, '&lt;', keyword).
        /// </summary>
        PreserveInitialWrapState = 128,
        Preserve = PreserveInitialWrapState,
        PreserveInitialState = PreserveInitialWrapState,
        PreserveInitialWrapping = PreserveInitialWrapState,
        PreWrap = PreserveInitialWrapState,
        FirstUnwrap = PreserveInitialWrapState,
        ElementsWrapped = PreserveInitialWrapState,
        BeforeComma = PreserveInitialWrapState,
        AfterFirst = PreserveInitialWrapState,
        AfterAll = PreserveInitialWrapState,
        AfterInfixOperator = PreserveInitialWrapState,
        SkipWrapOnFold = PreserveInitialWrapState,
        AlignAlways = PreserveInitialWrapState,
        WrapInitialWrapped = PreserveInitialWrapState,
        alignWrappedValuesWithFirst = PreserveInitialWrapState,
        NoWrapIfAlreadyWrapped = PreserveInitialWrapState,
        KeepPreWrapWrapOnSameLineAsFirst = PreserveInitialWrapState,
        WrapAlways_OR_WrapIfColumn = PreserveInitialWrapState,
        WrapAndIndentExceptFirstElementIfAlreadyWrapped = PreserveInitialWrapState,
        WrapAndIndentKeepWrapElementsOrVerticallyAligned = PreserveInitialWrapState,
        WrapAndIndentVerticallyAlignIfWrapping = PreserveInitialWrapState,
        ElementsNotWrappedOpenParenthesisIndentAtColumn = PreserveInitialWrapState,
        AlignOpeningToLessThenToken = PreserveInitialWrapState,
        AlignToLessThenTokenPlusOneColumn = PreserveInitialWrapState,
        AlignWithOpenParenthesis = PreserveInitialWrapState,
        AlignWithFirstElementMask = PreserveInitialWrapState,
        IndentAtColumnParenthesis = PreserveInitialWrapState,
        NewLineAlignOnTokenAfterOpenParenthesis = PreserveInitialWrapState,
        WrapParenthesisAfterOpenParenthesis = PreserveInitialWrapState,
        IndentAlways = PreserveInitialWrapState,

        /// <summary>A multi-line wrap of the node is done after its parent's.</summary>
        DoNotInvokeOnPrintOnMultilineWrap = 256,
        DoNotFormatParentNodeOnMultilineWrap = 512,
    }
}
