/*
 * Places and indents the parts of an element. NewLine asks ElementNewLinesProvider which nodes to
 * check and hands each answer to EnsureNodeOnNewLine. Indent shifts the content lines of a
 * multi-line element that has a close tag, so the first content line sits one indentation step
 * deeper than the element's first line. It then continues with the base indentation.
 */
using System;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Xml.SegmentFormatters.AspectFormatters;
using Telerik.JustCode.Formatter.Xml.SegmentFormatters.AspectProviders.NewLines;

namespace Telerik.JustCode.Formatter.Xml.SegmentFormatters
{
    internal class ElementFormatter : XmlCodeSegmentFormatter
    {
        private readonly XmlAspectFormatterInteropHelper formatterHelper;
        private readonly ElementNewLinesProvider newLinesProvider;

        public ElementFormatter(Model model, XmlCodeFormatter formatter) : base(model, formatter)
        {
            this.formatterHelper = new XmlAspectFormatterInteropHelper(this);
            this.newLinesProvider = new ElementNewLinesProvider();
        }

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

        /// <summary>
        /// Children 0, 1 and 2 are read as the open tag, the content and the closing node. A
        /// closing node with syntax tag 208 counts as no close tag, and in that case, or when the
        /// content has no children, nothing is shifted.
        /// </summary>
        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer mod, Node node, Action<int, int, int> updateIndentation)
        {
            var startLine = mod.GetStartLine(ast, node);
            if (startLine != mod.GetEndLine(ast, node))
            {
                var openTag = ast.GetChildNode(node, 0);
                var contentNode = ast.GetChildNode(node, 1);
                var closeTagNode = ast.GetChildNode(node, 2);
                var hasCloseTag = ast.GetSyntaxTag(closeTagNode) != 208;
                if (hasCloseTag && ast.GetChildCount(contentNode) > 0)
                {
                    var lastContentLine = -1;
                    var firstContentChildSyntaxTag = ast.GetSyntaxTag(ast.GetChildNode(contentNode, 0));
                    // When the content starts with a tag, the range runs to the line before the
                    // element's last line; otherwise it ends where the content span ends.
                    if (firstContentChildSyntaxTag == XmlSyntaxTags.START_OF_TAG
                        || firstContentChildSyntaxTag == XmlSyntaxTags.OPEN_BRACKET)
                    {
                        lastContentLine = mod.GetEndLine(ast, node) - 1;
                    }
                    else
                    {
                        lastContentLine = XmlAspectFormatterInteropHelper.GetContentNodeCodeSpan(contentNode, this.formatter.FormatOperationContext).EndLine;
                    }

                    var firstContentLine = mod.GetEndLine(ast, openTag) + 1;
                    // An empty range means the content does not start after the open tag's line,
                    // so nothing is shifted. Otherwise one difference is passed for the whole
                    // range, which keeps relative indentation: with the element line at 4, a size
                    // of 4 and the first content line at 2, the difference is 4 + 4 - 2 = 6.
                    if (firstContentLine <= lastContentLine)
                    {
                        var currentLineIndent = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(startLine);
                        var currentIndentNeedsIndent = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(firstContentLine);
                        updateIndentation(firstContentLine, lastContentLine, currentLineIndent + this.IndentationSize - currentIndentNeedsIndent);
                    }
                }
            }

            // Runs for every element, whether or not a shift was made.
            base.Indent(ast, mod, node, updateIndentation);
        }
    }
}
