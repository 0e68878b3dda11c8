/*
 * Works out text positions and spans for formatting XML-based documents: where the text inside a
 * whitespace node starts and ends, the span of an element's content, the nearest earlier sibling
 * that holds data, and whether the gap between two nodes is blank. It also reads element names and
 * picks per-language options from XML, HTML or XAML settings. The static methods read structure
 * from operationContext.Ast and text and positions from the ModificationsMaintainer. A tri-state
 * check (only blank, has text, not a whitespace node) decides most branches. The instance exists
 * only so that wrap and unwrap requests can be handed to the segment formatter.
 */
using System;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CodeStyleSettings.Html;
using Telerik.JustCode.CodeStyleSettings.Xaml;
using Telerik.JustCode.CodeStyleSettings.Xml;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Language.Xml.TS;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.Formatter.Xml.SegmentFormatters.AspectFormatters
{
    internal class XmlAspectFormatterInteropHelper
    {
        /// <summary>
        /// Raw syntax tag value that IsPlainTextContent accepts as text and that
        /// ContentNewLinesProvider compares against to spot a preceding text node; it is matched as
        /// an int, not through XmlSyntaxTagConstants.
        /// </summary>
        internal const int TextSyntaxTag = 14;

        /// <summary>
        /// Used only by WrapNodes and UnwrapNodes; none of the static helpers read it.
        /// </summary>
        private readonly XmlCodeSegmentFormatter formatter;

        public XmlAspectFormatterInteropHelper(XmlCodeSegmentFormatter formatter)
        {
            this.formatter = formatter;
        }

        /// <summary>
        /// Hands the request to the formatter, with the tree and maintainer moved ahead of the two
        /// nodes, and returns the formatter's result unchanged.
        /// </summary>
        public bool WrapNodes(Node node1, Node node2, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            return this.formatter.EnsureWrap(ast, maintainer, node1, node2);
        }

        public bool UnwrapNodes(Node node1, Node node2, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            return this.formatter.EnsureUnwrap(ast, maintainer, node1, node2);
        }

        /// <summary>
        /// Returns the position of the first non-whitespace character inside a whitespace node that
        /// holds text. Blank whitespace nodes, other node kinds and Node.None all give
        /// Location.None, because the tri-state check is then true or null, never false.
        /// </summary>
        public static Location GetWhiteSpaceNodeStartLocation(Node whiteSpaceNode, FormatOperationContext<XmlBasedLanguagesCodeStyleSettings> operationContext)
        {
            if (WhiteSpaceNodeContainsOnlyWhiteSpaces(whiteSpaceNode, operationContext) == false)
            {
                int startLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, whiteSpaceNode);
                // Counting starts at column 1 of the node's start line and moves forward one
                // column for each leading whitespace character, so a tab counts as one column.
                int startColumn = 1;

                string content = operationContext.ModificationsMaintainer.GetContent(operationContext.Ast, whiteSpaceNode);
                foreach (char c in content)
                {
                    if (char.IsWhiteSpace(c) == false)
                    {
                        break;
                    }

                    if (c == '\n')
                    {
                        startLine++;
                        startColumn = 1;
                    }
                    else if (c != '\r')
                    {
                        startColumn++;
                    }
                }

                return new Location(startLine, startColumn);
            }

            return Location.None;
        }

        /// <summary>
        /// Returns the position just past the last non-whitespace character of a whitespace node
        /// that holds text. It scans the content backward from its end and steps the line back once
        /// for each trailing line that is only whitespace.
        /// </summary>
        public static Location GetWhiteSpaceNodeEndLocation(Node whiteSpaceNode, FormatOperationContext<XmlBasedLanguagesCodeStyleSettings> operationContext)
        {
            if (WhiteSpaceNodeContainsOnlyWhiteSpaces(whiteSpaceNode, operationContext) == false)
            {
                var endLine = operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, whiteSpaceNode);
                var endColumn = 1;

                var content = operationContext.ModificationsMaintainer.GetContent(operationContext.Ast, whiteSpaceNode);

                var containsNonWhiteChars = false;
                // index1 holds the most recently met newline during the backward scan and index2
                // the one met before it, or the last index. Together they bound one line: index1+1
                // through index2.
                var index1 = content.Length - 1;
                var index2 = content.Length - 1;
                var index3 = content.Length - 1;

                for (; index3 >= 0; index3--)
                {
                    var c = content[index3];

                    if (!char.IsWhiteSpace(c))
                    {
                        containsNonWhiteChars = true;
                    }

                    if (c == '\n')
                    {
                        index2 = index1;
                        index1 = index3;
                        if (containsNonWhiteChars)
                        {
                            endColumn += content.Substring(index1 + 1, index2 - index1).TrimEnd().Length;
                            break;
                        }

                        endLine--;
                    }
                }

                return new Location(endLine, endColumn);
            }

            return Location.None;
        }

        /// <summary>
        /// Span from the first to the last child of a content node that carries data, leaving out
        /// blank whitespace children. Returns CodeSpan.None if there are no children or only blank
        /// ones.
        /// </summary>
        public static CodeSpan GetContentNodeCodeSpan(Node contentNode, FormatOperationContext<XmlBasedLanguagesCodeStyleSettings> operationContext)
        {
            if (operationContext.Ast.GetChildCount(contentNode) == 0)
            {
                return CodeSpan.None;
            }

            // A lazy query, so Any, First and Last each enumerate the children again.
            // Non-whitespace children pass on the tag test alone.
            var childNodes =
                operationContext.Ast.GetChildNodes(contentNode)
                    .Where(child => operationContext.Ast.GetSyntaxTag(child) != (int)XmlSyntaxTagConstants.WhiteSpaceNode
                                    || WhiteSpaceNodeContainsOnlyWhiteSpaces(child, operationContext) == false);

            if (childNodes.Any())
            {
                var firstChild = childNodes.First();
                var lastChild = childNodes.Last();

                Location startLocation = Location.None;

                // For a whitespace node that holds text, the span starts at its first non-blank
                // character and ends after its last, so leading indentation and trailing blanks
                // are left outside the span.
                if (operationContext.Ast.GetSyntaxTag(firstChild) == (int)XmlSyntaxTagConstants.WhiteSpaceNode)
                {
                    startLocation = GetWhiteSpaceNodeStartLocation(firstChild, operationContext);
                }
                else
                {
                    startLocation = operationContext.ModificationsMaintainer.GetStartLocation(operationContext.Ast, firstChild);
                }

                Location endLocation = Location.None;

                if (operationContext.Ast.GetSyntaxTag(lastChild) == (int)XmlSyntaxTagConstants.WhiteSpaceNode)
                {
                    endLocation = GetWhiteSpaceNodeEndLocation(lastChild, operationContext);
                }
                else
                {
                    endLocation = operationContext.ModificationsMaintainer.GetEndLocation(operationContext.Ast, lastChild);
                }

                return new CodeSpan(startLocation, endLocation);
            }

            return CodeSpan.None;
        }

        /// <summary>
        /// Finds the nearest node before the given one that is not a blank whitespace node. It
        /// checks the left sibling, then the one before it, and then does the same for the parent's
        /// left sibling. Returns Node.None if nothing qualifies or if node is Node.None.
        /// </summary>
        public static Node GetPreviousNodeContainingData(Node node, FormatOperationContext<XmlBasedLanguagesCodeStyleSettings> operationContext)
        {
            if (node != Node.None)
            {
                // A text wrap node is replaced by its parent, so that the siblings of the wrapper
                // are searched rather than those inside it.
                if (operationContext.Ast.GetSyntaxTag(node) == (int)XmlSyntaxTagConstants.TextWrapNode)
                {
                    node = operationContext.Ast.GetParentNode(node);
                }

                Node leftSisterNode = operationContext.Ast.GetLeftSisterNode(node);

                if (leftSisterNode != Node.None)
                {
                    if (operationContext.Ast.GetSyntaxTag(leftSisterNode) != (int)XmlSyntaxTagConstants.WhiteSpaceNode
                        || WhiteSpaceNodeContainsOnlyWhiteSpaces(leftSisterNode, operationContext) == false)
                    {
                        return leftSisterNode;
                    }
                    else
                    {
                        // At most one blank whitespace sibling is skipped at each level. If two
                        // blank ones sit in a row, the search moves on to the parent level.
                        leftSisterNode = operationContext.Ast.GetLeftSisterNode(leftSisterNode);

                        if (leftSisterNode != Node.None
                            && (operationContext.Ast.GetSyntaxTag(leftSisterNode) != (int)XmlSyntaxTagConstants.WhiteSpaceNode
                                || WhiteSpaceNodeContainsOnlyWhiteSpaces(leftSisterNode, operationContext) == false))
                        {
                            return leftSisterNode;
                        }
                    }
                }

                // The search goes up one level only, to the parent's left siblings, and never
                // further up the tree.
                Node parentNode = operationContext.Ast.GetParentNode(node);
                if (parentNode != Node.None)
                {
                    Node leftSisterParentNode = operationContext.Ast.GetLeftSisterNode(parentNode);
                    if (leftSisterParentNode != Node.None)
                    {
                        if (operationContext.Ast.GetSyntaxTag(leftSisterParentNode) != (int)XmlSyntaxTagConstants.WhiteSpaceNode
                            || WhiteSpaceNodeContainsOnlyWhiteSpaces(leftSisterParentNode, operationContext) == false)
                        {
                            return leftSisterParentNode;
                        }
                        else
                        {
                            leftSisterParentNode = operationContext.Ast.GetLeftSisterNode(leftSisterParentNode);

                            if (leftSisterParentNode != Node.None
                                && (operationContext.Ast.GetSyntaxTag(leftSisterParentNode) != (int)XmlSyntaxTagConstants.WhiteSpaceNode
                                    || WhiteSpaceNodeContainsOnlyWhiteSpaces(leftSisterParentNode, operationContext) == false))
                            {
                                return leftSisterParentNode;
                            }
                        }
                    }
                }
            }

            return Node.None;
        }

        /// <summary>
        /// Tri-state check: null for Node.None or any node that is not a whitespace node; true if
        /// the content trims to empty; false if it holds other text. Callers test it with == true
        /// or == false, so null fails both tests.
        /// </summary>
        private static bool? WhiteSpaceNodeContainsOnlyWhiteSpaces(Node whiteSpaceNode, FormatOperationContext<XmlBasedLanguagesCodeStyleSettings> operationContext)
        {
            if (whiteSpaceNode != Node.None && operationContext.Ast.GetSyntaxTag(whiteSpaceNode) == (int)XmlSyntaxTagConstants.WhiteSpaceNode)
            {
                return operationContext.ModificationsMaintainer.GetContent(operationContext.Ast, whiteSpaceNode).Trim() == string.Empty;
            }

            return null;
        }

        /// <summary>
        /// Returns the blank region between previousNode and node. If previousNode is itself a
        /// blank whitespace node, that node's own span is returned. Otherwise the region ends at
        /// node's start and begins where previousNode's data ends. It is returned only if its text
        /// is all whitespace; otherwise the result is CodeSpan.None.
        /// </summary>
        public static CodeSpan GetWhiteSpaceCodeSpanBetweenNodes(Node previousNode, Node node, FormatOperationContext<XmlBasedLanguagesCodeStyleSettings> operationContext)
        {
            if (WhiteSpaceNodeContainsOnlyWhiteSpaces(previousNode, operationContext) == true)
            {
                return operationContext.ModificationsMaintainer.GetCodeSpan(operationContext.Ast, previousNode);
            }

            CodeSpan nodeSpan = operationContext.ModificationsMaintainer.GetCodeSpan(operationContext.Ast, node);
            Location nodeStartLocation = nodeSpan.StartLocation;

            var wsCodeSpan = new CodeSpan();
            wsCodeSpan.EndLine = nodeStartLocation.Line;
            wsCodeSpan.EndColumn = nodeStartLocation.Column;

            if (operationContext.Ast.GetSyntaxTag(previousNode) == (int)XmlSyntaxTagConstants.ContentNode)
            {
                CodeSpan contrentCeSpan = GetContentNodeCodeSpan(previousNode, operationContext);

                // A content node with no data children gives no content span, so the gap starts at
                // that node's start location instead.
                if (contrentCeSpan == CodeSpan.None)
                {
                    CodeSpan prevNodeCodeSpan = operationContext.ModificationsMaintainer.GetCodeSpan(operationContext.Ast, previousNode);
                    Location prevNodeEndLocation = prevNodeCodeSpan.StartLocation;
                    wsCodeSpan.StartLine = prevNodeEndLocation.Line;
                    wsCodeSpan.StartColumn = prevNodeEndLocation.Column;
                }
                else
                {
                    wsCodeSpan.StartLine = contrentCeSpan.EndLine;
                    wsCodeSpan.StartColumn = contrentCeSpan.EndColumn;
                }
            }
            else
            {
                Location endPrevNodeLocation = Location.None;

                // For a whitespace node that holds text, the gap starts after its last non-blank
                // character, so the node's trailing whitespace counts as part of the gap.
                if (operationContext.Ast.GetSyntaxTag(previousNode) == (int)XmlSyntaxTagConstants.WhiteSpaceNode)
                {
                    endPrevNodeLocation = GetWhiteSpaceNodeEndLocation(previousNode, operationContext);
                }
                else
                {
                    endPrevNodeLocation = operationContext.ModificationsMaintainer.GetCodeSpan(operationContext.Ast, previousNode).EndLocation;
                }

                wsCodeSpan.StartLine = endPrevNodeLocation.Line;
                wsCodeSpan.StartColumn = endPrevNodeLocation.Column;
            }

            if (operationContext.ModificationsMaintainer.GetContent(wsCodeSpan).Trim() == string.Empty)
            {
                return wsCodeSpan;
            }

            return CodeSpan.None;
        }

        /// <summary>
        /// True when every child has the text tag or is a whitespace, attribute declaration or
        /// single interpolated code node. A content node with no children also gives true, because
        /// Any over nothing is false.
        /// </summary>
        public static bool IsPlainTextContent(SyntaxTree ast, Node contentNode)
        {
            return ast.GetChildNodes(contentNode).Any(child => ast.GetSyntaxTag(child) != TextSyntaxTag &&
                                                               ast.GetSyntaxTag(child) != (int)XmlSyntaxTagConstants.WhiteSpaceNode &&
                                                               ast.GetSyntaxTag(child) != (int)XmlSyntaxTagConstants.AttributeDeclNode &&
                                                               ast.GetSyntaxTag(child) != (int)XmlSyntaxTagConstants.SingleInterpolatedCodeNode) == false;
        }

        /// <summary>
        /// Tells whether the text on the node's line, from column 1 up to the node's start column
        /// and with trailing whitespace trimmed, ends in '@' or "@:". A node at column 1 has no
        /// prefix, so the answer is false.
        /// </summary>
        public static bool IsThereAtSymbolInFrontOfTheNode(Node node, FormatOperationContext<XmlBasedLanguagesCodeStyleSettings> operationContext)
        {
            var startLocation = operationContext.ModificationsMaintainer.GetStartLocation(operationContext.Ast, node);
            if (startLocation.Column == 1)
            {
                return false;
            }

            var content = operationContext.ModificationsMaintainer.GetContent(startLocation.Line, 1, startLocation.Line, startLocation.Column);
            content = content.TrimEnd();

            if (string.IsNullOrEmpty(content) == false)
            {
                if (content.Last() == '@' || content.EndsWith("@:"))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reads the element name from the start tag. Returns an empty string for Node.None or for
        /// anything that is not an element or empty element node.
        /// </summary>
        public static string GetElementName(Node elementNode, FormatOperationContext<XmlBasedLanguagesCodeStyleSettings> operationContext)
        {
            if (elementNode == Node.None
                || operationContext.Ast.GetSyntaxTag(elementNode) != (int)XmlSyntaxTagConstants.ElementNode
                && operationContext.Ast.GetSyntaxTag(elementNode) != (int)XmlSyntaxTagConstants.EmptyElementNode)
            {
                return string.Empty;
            }

            Node startTagNode = elementNode;

            // A full element keeps its name in its first child, the start tag. An empty element
            // holds its name node directly.
            if (operationContext.Ast.GetSyntaxTag(elementNode) == (int)XmlSyntaxTagConstants.ElementNode)
            {
                startTagNode = operationContext.Ast.GetFirstChildNode(elementNode);
            }

            var elementNameNode = operationContext.Ast.GetChildNodes(startTagNode).FirstOrDefault(child => operationContext.Ast.GetSyntaxTag(child) == (int)XmlSyntaxTagConstants.ElementNameNode);

            return operationContext.ModificationsMaintainer.GetContent(operationContext.Ast, elementNameNode);
        }

        /// <summary>
        /// The option getters pick the matching property by checking the concrete settings type
        /// (XML, HTML or XAML) and return null for any other settings type.
        /// </summary>
        public static LearnableEnumCodeStyleOption<XmlAttributeFormatting> GetAttributesFormattingOption(XmlBasedLanguagesCodeStyleSettings currentSettings)
        {
            if (currentSettings is XmlCodeStyleSettings)
            {
                return ((XmlCodeStyleSettings)currentSettings).General.AttributesFormattingOption;
            }
            if (currentSettings is HtmlCodeStyleSettings)
            {
                return ((HtmlCodeStyleSettings)currentSettings).General.AttributesFormattingOption;
            }
            if (currentSettings is XamlCodeStyleSettings)
            {
                return ((XamlCodeStyleSettings)currentSettings).General.AttributesFormattingOption;
            }

            return null;
        }

        public static LearnableBoolCodeStyleOption GetAttributeIndentationOption(XmlBasedLanguagesCodeStyleSettings currentSettings)
        {
            if (currentSettings is XmlCodeStyleSettings)
            {
                return ((XmlCodeStyleSettings)currentSettings).Indentation.AlignByFirstAttribute;
            }
            if (currentSettings is HtmlCodeStyleSettings)
            {
                return ((HtmlCodeStyleSettings)currentSettings).Indentation.AlignByFirstAttribute;
            }
            if (currentSettings is XamlCodeStyleSettings)
            {
                return ((XamlCodeStyleSettings)currentSettings).Indentation.AlignByFirstAttribute;
            }

            return null;
        }

        public static LearnableEnumCodeStyleOption<XmlElementFormatting> GetElementsPlainTextualContentFormattingOption(XmlBasedLanguagesCodeStyleSettings currentSettings)
        {
            if (currentSettings is HtmlCodeStyleSettings)
            {
                return ((HtmlCodeStyleSettings)currentSettings).General.ElementsPlainTextualContentFormattingOption;
            }
            if (currentSettings is XamlCodeStyleSettings)
            {
                return ((XamlCodeStyleSettings)currentSettings).General.ElementsPlainTextualContentFormattingOption;
            }
            if (currentSettings is XmlCodeStyleSettings)
            {
                return ((XmlCodeStyleSettings)currentSettings).General.ElementsPlainTextualContentFormattingOption;
            }

            return null;
        }

        public static LearnableEnumCodeStyleOption<XmlElementFormatting> GetEmptyContentElementsFormattingOption(XmlBasedLanguagesCodeStyleSettings currentSettings)
        {
            if (currentSettings is HtmlCodeStyleSettings)
            {
                return ((HtmlCodeStyleSettings)currentSettings).General.ElementsEmptyContentFormattingOption;
            }
            if (currentSettings is XamlCodeStyleSettings)
            {
                return ((XamlCodeStyleSettings)currentSettings).General.ElementsEmptyContentFormattingOption;
            }
            if (currentSettings is XmlCodeStyleSettings)
            {
                return ((XmlCodeStyleSettings)currentSettings).General.ElementsEmptyContentFormattingOption;
            }
            return null;
        }

        /// <summary>
        /// Exclusions exist only for HTML and XAML settings. XML settings, like unknown types, give
        /// null.
        /// </summary>
        public static XmlElementsExclusionsCodeStyleOption GetElementsExclusionsOption(XmlBasedLanguagesCodeStyleSettings currentSettings)
        {
            if (currentSettings is HtmlCodeStyleSettings)
            {
                return ((HtmlCodeStyleSettings)currentSettings).General.ExclusionsOption;
            }
            if (currentSettings is XamlCodeStyleSettings)
            {
                return ((XamlCodeStyleSettings)currentSettings).General.ExclusionsOption;
            }
            if (currentSettings is XmlCodeStyleSettings)
            {
                return null;
            }
            return null;
        }
    }
}
