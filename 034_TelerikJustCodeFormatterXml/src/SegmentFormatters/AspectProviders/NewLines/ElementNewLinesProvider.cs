/*
 * Decides, for an element segment, which nodes should start a new line and whether each one does
 * now, answering with nullable booleans where null means no decision. GetNewLineElements picks two
 * or three nodes of a segment: its first child, the first data-bearing child of its second child,
 * and its last child. For each of these nodes, ShouldPlaceNodeOnNewLine checks the syntax tag, the
 * element exclusions option and the empty or plain-text content options in the settings.
 * IsNodeOnTheSameLine compares the node's start line with the end line of the data node before it.
 * ShouldSpaceNodeOnSameLine picks a space separator only for HTML and XAML settings.
 */
using System;
using System.Collections.Generic;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.Html;
using Telerik.JustCode.CodeStyleSettings.Xaml;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.Xml.SegmentFormatters.AspectFormatters;

namespace Telerik.JustCode.Formatter.Xml.SegmentFormatters.AspectProviders.NewLines
{
    internal class ElementNewLinesProvider : NewLinesProvider<XmlBasedLanguagesCodeStyleSettings>
    {
        /// <summary>
        /// Null tells the caller to leave the node where it is, true asks for a line break before
        /// it, and false asks to join it to the preceding data.
        /// </summary>
        public override bool? ShouldPlaceNodeOnNewLine(Node node, FormatOperationContext<XmlBasedLanguagesCodeStyleSettings> operationContext)
        {
            if (operationContext.Ast.GetSyntaxTag(node) == XmlSyntaxTags.OPEN_TAG)
            {
                var previousNodeContaingData = XmlAspectFormatterInteropHelper.GetPreviousNodeContainingData(node, operationContext);
                // An open tag that has earlier data and an at-sign in front of it is left
                // untouched.
                if (previousNodeContaingData != Node.None && XmlAspectFormatterInteropHelper.IsThereAtSymbolInFrontOfTheNode(node, operationContext))
                {
                    return null;
                }

                // The open tag's parent is the element it opens. Excluded element names defer to
                // the exclusions rule, and every other open tag starts a line.
                var element = operationContext.Ast.GetParentNode(node);
                var elementsFormattingOption = XmlAspectFormatterInteropHelper.GetElementsExclusionsOption(operationContext.Settings);
                if (elementsFormattingOption != null &&
                    elementsFormattingOption.Value.Contains(XmlAspectFormatterInteropHelper.GetElementName(element, operationContext)))
                {
                    return ShouldPlaceElementFromTheExclusionsCollectionOnNewLine(element, operationContext);
                }

                return true;
            }

            // For a node with syntax tag 207, its left sister is read as the element and that
            // node's own left sister as the open tag.
            if (operationContext.Ast.GetSyntaxTag(node) == 207)
            {
                var element = operationContext.Ast.GetLeftSisterNode(node);
                var openTag = operationContext.Ast.GetLeftSisterNode(element);
                var contentCodeSpan = XmlAspectFormatterInteropHelper.GetContentNodeCodeSpan(element, operationContext);

                if (contentCodeSpan == CodeSpan.None)
                {
                    return ShouldPlaceEmptyContentElementOnSeparateLines(operationContext);
                }
                else
                {
                    return operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, openTag) < contentCodeSpan.StartLine;
                }
            }

            var parentNode = operationContext.Ast.GetParentNode(node);

            // For children of a content node inside an excluded element, everything except close
            // brackets and empty tags joins the previous data. Plain-text content follows its own
            // option, and other children start a new line.
            if (operationContext.Ast.GetSyntaxTag(parentNode) == XmlSyntaxTags.CONTENT)
            {
                var element = operationContext.Ast.GetParentNode(parentNode);
                var elementsFormattingOption = XmlAspectFormatterInteropHelper.GetElementsExclusionsOption(operationContext.Settings);
                if (elementsFormattingOption != null &&
                    elementsFormattingOption.Value.Contains(XmlAspectFormatterInteropHelper.GetElementName(element, operationContext)))
                {
                    var syntaxTag = operationContext.Ast.GetSyntaxTag(node);
                    if (syntaxTag == XmlSyntaxTags.CLOSE_BRACKET || syntaxTag == XmlSyntaxTags.EMPTY_TAG)
                    {
                        // place the close brackets always on separate lines
                        // it is mandatory to place the empty tag on separate line
                        return null;
                    }

                    return false;
                }

                var isPlainTextContent = XmlAspectFormatterInteropHelper.IsPlainTextContent(operationContext.Ast, parentNode);
                if (isPlainTextContent)
                {
                    return ShouldPlacePlainTextContentElementOnSeparateLines(operationContext);
                }

                return true;
            }

            return null;
        }

        /// <summary>
        /// Maps the empty-content option: Separate gives true, OneLine gives false, and a missing
        /// or any other value gives null.
        /// </summary>
        private bool? ShouldPlaceEmptyContentElementOnSeparateLines(FormatOperationContext<XmlBasedLanguagesCodeStyleSettings> operationContext)
        {
            var emptyElementsFormattingOption = XmlAspectFormatterInteropHelper.GetEmptyContentElementsFormattingOption(operationContext.Settings);
            if (emptyElementsFormattingOption == null)
            {
                return null;
            }

            if (emptyElementsFormattingOption == XmlElementFormatting.Separate)
            {
                return true;
            }
            else if (emptyElementsFormattingOption == XmlElementFormatting.OneLine)
            {
                return false;
            }

            return null;
        }

        /// <summary>
        /// Only called once the exclusions option is known to be non-null, so its Value is read
        /// without a check. An excluded element stays on the line of a preceding comment. It also
        /// stays joined when the node two parents up is itself excluded, so nested excluded
        /// elements are not split; otherwise the result is null.
        /// </summary>
        private bool? ShouldPlaceElementFromTheExclusionsCollectionOnNewLine(Node element, FormatOperationContext<XmlBasedLanguagesCodeStyleSettings> operationContext)
        {
            var elementsFormattingOption = XmlAspectFormatterInteropHelper.GetElementsExclusionsOption(operationContext.Settings);
            var previousNodeContaingData = XmlAspectFormatterInteropHelper.GetPreviousNodeContainingData(element, operationContext);
            if (previousNodeContaingData != Node.None && operationContext.Ast.GetSyntaxTag(previousNodeContaingData) == XmlSyntaxTags.COMMENT)
            {
                return false;
            }

            var elementOfElement = operationContext.Ast.GetParentNode(operationContext.Ast.GetParentNode(element));
            if (elementsFormattingOption.Value.Contains(XmlAspectFormatterInteropHelper.GetElementName(elementOfElement, operationContext)))
            {
                return false;
            }

            return null;
        }

        /// <summary>
        /// Same mapping as for empty content, but using the plain-text content option.
        /// </summary>
        private bool? ShouldPlacePlainTextContentElementOnSeparateLines(FormatOperationContext<XmlBasedLanguagesCodeStyleSettings> operationContext)
        {
            var plainTextualContentElementsFormattingOption = XmlAspectFormatterInteropHelper.GetElementsPlainTextualContentFormattingOption(operationContext.Settings);
            if (plainTextualContentElementsFormattingOption == null)
            {
                return null;
            }

            if (plainTextualContentElementsFormattingOption == XmlElementFormatting.Separate)
            {
                return true;
            }
            else if (plainTextualContentElementsFormattingOption == XmlElementFormatting.OneLine)
            {
                return false;
            }

            return null;
        }

        /// <summary>
        /// Compares the line where the previous data node ends with the line where this node
        /// starts, and returns null when either node is missing.
        /// </summary>
        public override bool? IsNodeOnTheSameLine(Node node, FormatOperationContext<XmlBasedLanguagesCodeStyleSettings> operationContext)
        {
            if (node == Node.None)
            {
                return null;
            }

            var previous = XmlAspectFormatterInteropHelper.GetPreviousNodeContainingData(node, operationContext);
            if (previous == Node.None)
            {
                return null;
            }

            int previousEndLine = -1;
            // Whitespace nodes report their end through the helper. A content node with no span
            // falls back to the end line of its left sister.
            if (operationContext.Ast.GetSyntaxTag(previous) == XmlSyntaxTags.WHITESPACE)
            {
                previousEndLine = XmlAspectFormatterInteropHelper.GetWhiteSpaceNodeEndLocation(previous, operationContext).Line;
            }
            else if (operationContext.Ast.GetSyntaxTag(previous) == XmlSyntaxTags.CONTENT)
            {
                var contentCodeSpan = XmlAspectFormatterInteropHelper.GetContentNodeCodeSpan(previous, operationContext);
                if (contentCodeSpan == CodeSpan.None)
                {
                    var element = operationContext.Ast.GetLeftSisterNode(previous);
                    previousEndLine = operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, element);
                }
                else
                {
                    previousEndLine = contentCodeSpan.EndLine;
                }
            }
            else
            {
                previousEndLine = operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, previous);
            }

            var startLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, node);
            return previousEndLine == startLine;
        }

        /// <summary>
        /// Yields the first child, then the first child of the second child whose tag is not
        /// whitespace, start of tag, 47 or open bracket, then the last child. If the scan finds no
        /// such child, only two nodes are yielded.
        /// </summary>
        public override IEnumerable<Node> GetNewLineElements(Node segmentNode, FormatOperationContext<XmlBasedLanguagesCodeStyleSettings> operationContext)
        {
            yield return operationContext.Ast.GetFirstChildNode(segmentNode);

            var contentNode = operationContext.Ast.GetChildNode(segmentNode, 1);
            foreach (var contentChild in operationContext.Ast.GetChildNodes(contentNode))
            {
                var contentChildSyntaxTag = operationContext.Ast.GetSyntaxTag(contentChild);
                if (contentChildSyntaxTag != XmlSyntaxTags.WHITESPACE
                    && contentChildSyntaxTag != XmlSyntaxTags.START_OF_TAG
                    && contentChildSyntaxTag != 47
                    && contentChildSyntaxTag != XmlSyntaxTags.OPEN_BRACKET)
                {
                    yield return contentChild;
                    // Only the first qualifying content child is needed, so the scan stops here.
                    break;
                }
            }

            yield return operationContext.Ast.GetLastChildNode(segmentNode);
        }

        /// <summary>
        /// When a node is joined to the previous line, HTML and XAML keep one space between them,
        /// while other XML settings join with nothing.
        /// </summary>
        public override bool ShouldSpaceNodeOnSameLine(Node node, FormatOperationContext<XmlBasedLanguagesCodeStyleSettings> operationContext)
        {
            return operationContext.Settings is HtmlCodeStyleSettings
                || operationContext.Settings is XamlCodeStyleSettings;
        }
    }
}
