/*
 * Normalizes the whitespace children of a content node and wraps its key nodes onto lines. Format
 * walks each whitespace-only child: a run with no line break shrinks to its first character, and a
 * run with breaks keeps its last break and indentation plus at most one blank line. A run that
 * holds the moved caret is instead trimmed around the caret line. Every edit goes through the
 * modifications maintainer and is followed by formatter.AddLines with the change in line count, so
 * later line numbers stay in step. NewLine feeds the nodes chosen by ContentNewLinesProvider into
 * EnsureNodeOnNewLine.
 */
using System;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Xml.SegmentFormatters.AspectFormatters;
using Telerik.JustCode.Formatter.Xml.SegmentFormatters.AspectProviders.NewLines;

namespace Telerik.JustCode.Formatter.Xml.SegmentFormatters
{
    internal class ContentFormatter : XmlCodeSegmentFormatter
    {
        private readonly XmlAspectFormatterInteropHelper formatterHelper;
        private readonly ContentNewLinesProvider newLinesProvider;

        public ContentFormatter(Model model, XmlCodeFormatter formatter) : base(model, formatter)
        {
            this.formatterHelper = new XmlAspectFormatterInteropHelper(this);
            this.newLinesProvider = new ContentNewLinesProvider();
        }

        public override void Format(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node)
        {
            var whitespaces = ast.GetChildNodes(node).Where(child => ast.GetSyntaxTag(child) == XmlSyntaxTags.WHITESPACE);

            foreach (var whitespace in whitespaces)
            {
                var whitespaceContent = maintainer.GetContent(ast, whitespace);
                // Handles only runs that are non-empty and all whitespace; runs containing text
                // are not touched.
                if (whitespaceContent.Length > 0 && string.IsNullOrEmpty(whitespaceContent.Trim()))
                {
                    var newLines = whitespaceContent.Count(ch => ch == '\n');
                    var whitespaceCodeSpan = maintainer.GetCodeSpan(ast, whitespace);
                    var newContent = string.Empty;
                    if (newLines > 0)
                    {
                        var caretLocation = maintainer.GetMovedCaretLocation();
                        // A caret inside a run that spans several line breaks keeps its own line,
                        // and the lines around it are collapsed.
                        if (caretLocation.Exists && newLines > 1 && whitespaceCodeSpan.Contains(caretLocation))
                        {
                            var caretLocationLineContent = maintainer.GetLineContent(caretLocation.Line);
                            var caretInEmptyLine = caretLocationLineContent.Trim() == string.Empty;
                            var addedLinesNumber = 0;
                            if (whitespaceCodeSpan.StartLine < caretLocation.Line - 1)
                            {
                                if (caretInEmptyLine)
                                {
                                    newContent = Environment.NewLine;
                                    addedLinesNumber = whitespaceCodeSpan.StartLine - caretLocation.Line + 1;
                                }
                                else
                                {
                                    newContent =
                                        Environment.NewLine +
                                        Environment.NewLine;
                                    addedLinesNumber = whitespaceCodeSpan.StartLine - caretLocation.Line + 2;
                                }

                                if (addedLinesNumber != 0)
                                {
                                    maintainer.ReplaceText(whitespaceCodeSpan.StartLocation, new Location(caretLocation.Line, 1), newContent);
                                    this.formatter.AddLines(whitespaceCodeSpan.StartLine, addedLinesNumber);
                                }
                            }

                            if (caretLocation.Line < whitespaceCodeSpan.EndLine - 1)
                            {
                                var demoniator = 1;
                                if (!caretInEmptyLine)
                                {
                                    demoniator = 2;
                                }

                                var start = new Location(caretLocation.Line + addedLinesNumber + demoniator, 1);
                                var end = new Location(whitespaceCodeSpan.EndLine + addedLinesNumber, 1);

                                // Start and end are on the same line, so there is nothing to
                                // remove.
                                if (start.Line == end.Line)
                                {
                                    continue;
                                }

                                maintainer.RemoveText(start, end);
                                this.formatter.AddLines(caretLocation.Line + addedLinesNumber, -(whitespaceCodeSpan.EndLine - caretLocation.Line - demoniator));
                            }

                            // Both edits are already recorded, so the general replacement below is
                            // skipped.
                            continue;
                        }
                        else
                        {
                            var lastNewLineIndex = whitespaceContent.LastIndexOf('\n');
                            // Steps back over a carriage return so that a CRLF pair stays whole.
                            if (lastNewLineIndex > 0 && whitespaceContent[lastNewLineIndex - 1] == '\r')
                            {
                                lastNewLineIndex--;
                            }

                            // Keeps the last line break and the indentation after it. Three breaks
                            // followed by four spaces become one Environment.NewLine, then the
                            // last break and the four spaces, leaving a single blank line.
                            newContent = whitespaceContent.Substring(lastNewLineIndex);

                            if (newLines > 1)
                            {
                                newContent = Environment.NewLine + newContent;
                            }
                        }
                    }
                    else
                    {
                        // Whitespace without line breaks shrinks to its first character, so a mix
                        // of tabs and spaces becomes one character.
                        newContent = whitespaceContent[0].ToString();
                    }

                    maintainer.ReplaceText(whitespaceCodeSpan.StartLocation, whitespaceCodeSpan.EndLocation, newContent);
                    this.formatter.AddLines(whitespaceCodeSpan.StartLine, newContent.Count(character => character == '\n') - (whitespaceCodeSpan.EndLine - whitespaceCodeSpan.StartLine));
                }
            }
        }

        /// <summary>
        /// Each chosen node gets the provider's three answers. EnsureNodeOnNewLine acts only when
        /// both nullable answers have values.
        /// </summary>
        public override void NewLine(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node)
        {
            var newLinesElements = this.newLinesProvider.GetNewLineElements(node, this.formatter.FormatOperationContext);
            foreach (var element in newLinesElements)
            {
                var placeNodeOnNewLine = this.newLinesProvider.ShouldPlaceNodeOnNewLine(element, this.formatter.FormatOperationContext);
                var isNodeOnTheSameLine = this.newLinesProvider.IsNodeOnTheSameLine(element, this.formatter.FormatOperationContext);
                var shouldSpaceNodeOnSameLine = this.newLinesProvider.ShouldSpaceNodeOnSameLine(element, this.formatter.FormatOperationContext);

                this.EnsureNodeOnNewLine(ast, maintainer, element, placeNodeOnNewLine, isNodeOnTheSameLine, shouldSpaceNodeOnSameLine);
            }
        }
    }
}
