using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data.Core;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.CSharp.BracePositions;
using Telerik.JustCode.CodeStyleSettings.CSharp.IndentSpaces;
using Telerik.JustCode.CodeStyleSettings.CSharp.Nodes.ExpressionSyntax;
using Telerik.JustCode.CodeStyleSettings.CSharp.NewLines;
using Telerik.JustCode.CodeStyleSettings.CSharp.Wrapping;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Wrapping;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.NewLines;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.Common.Wrapping;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    /// <summary>   Format the column arguments syntax in array type. For example var array = [1,2,5]; </summary>
    /// <seealso cref="Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatter"/>
    [Export(typeof(ICSCodeSegmentFormatter))]
    [NodeSyntax(Tag.ArrayInitializerExpr)]
    [ExportMetadata(MetadataKeys.TargetMonitoringLevelMetadataName, TargetMonitoringLevel.Verbatim)]
    [ExportMetadata(MetadataKeys.FormatCodeSchemeMetadataName, CodeFormatScheme.Default)]
    internal class ArrayArgumentsFormatter : CSCodeSegmentFormatter
    {
        private readonly SpacingAspectFormatter<CSharpCodeStyleSettings> spacingFormatter;

        private readonly NewLineAspectFormatter<CSharpCodeStyleSettings> newLineFormatter;

        private readonly WrappingAspectFormatter<CSharpCodeStyleSettings> wrappingFormatter;

        /// <summary>   Initializes a new instance of the <see cref="ArrayArgumentsFormatter"/> class. </summary>
        /// <param name="model">    The model. </param>
        /// <param name="formatter">The formatter. </param>
        public ArrayArgumentsFormatter(Model model, CSCodeFormatter formatter)
            : base(model, formatter)
        {
            this.spacingFormatter = new SpacingAspectFormatter<CSharpCodeStyleSettings>(new ArrayArgumentsSpacesProvider(), new CSharpSpacesHelper());
            this.wrappingFormatter = new WrappingAspectFormatter<CSharpCodeStyleSettings>(new ArrayArgumentsWrappingProvider(), new AspectFormatterInteropHelper(this));
            this.newLineFormatter = new NewLineAspectFormatter<CSharpCodeStyleSettings>(new BracketsNewLinesProvider(), this.formatter, new CSharpNewLinesHelper());
        }

        /// <summary>   Learns the indentaions. </summary>
        /// <param name="ast">              Abstract syntax tree object. </param>
        /// <param name="maintainer">       The maintainer. </param>
        /// <param name="node">             The node. </param>
        /// <param name="learnAction">      The learn action. </param>
        /// <param name="lineIndentations"> The line indentations. </param>
        protected internal override void LearnIndentaions(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<LearnableBoolCodeStyleOption, bool> learnAction, Dictionary<int, int> lineIndentations)
        {
            var childCount = ast.GetChildCount(node);
            if (childCount > 0 && ast.GetEndLine(ast.GetChildNode(node, 0)) != ast.GetStartLine(ast.GetChildNode(node, 1)))
            {
                var lastLine = ast.GetStartLine(node);
                var currentIndent = lineIndentations[lastLine];
                for (int i = 1; i < childCount - 1; i++)
                {
                    var child = ast.GetChildNode(node, i);
                    var currentLine = ast.GetStartLine(child);
                    if (currentLine != lastLine)
                    {
                        learnAction(this.CurrentSettings.Indentation.NextLineIndent, lineIndentations[currentLine] > currentIndent);
                        lastLine = currentLine;
                    }
                }
            }
        }

        /// <summary>   Indents the specified node. </summary>
        /// <param name="ast">                  Abstract syntax tree object. </param>
        /// <param name="maintainer">           The maintainer. </param>
        /// <param name="node">                 The node. </param>
        /// <param name="updateIndentations">   The action that updates the indentations. </param>
        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<int, int, int> updateIndentations)
        {
            if (ast.GetChildCount(node) > 0 && this.formatter.IsInIndentationArea(node))
            {
                var opContext = this.formatter.FormatOperationContext;

                var startLine = maintainer.GetStartLine(ast, node);

                var parentNode = ast.GetParentNode(node);

                if (parentNode != Node.None)
                {
                    if (startLine == maintainer.GetStartLine(ast, parentNode) || !ParametersListFormatter.IsFirstNodeOnTheLine(ast, maintainer, node))
                    {
                        startLine++;
                    }
                }

                var fromAllParentNodesRelativeIndentation = opContext.IndentationsMaintainer.GetIndentationForLineFixed(maintainer.GetStartLine(ast, parentNode));

                var currentIndentation = opContext.IndentationsMaintainer.GetIndentationForLineFixed(startLine);

                var newIndentation = 0;

                var firstCildNode = ast.GetChildNode(node, 0);

                if (this.CurrentSettings.Indentation.ArrayArgumentIndent == true && maintainer.GetEndLine(ast, firstCildNode) == maintainer.GetStartLine(ast, ast.GetChildNode(node, 1)))
                {
                    var endLine = maintainer.GetEndLine(ast, ast.GetLastChildNode(node));

                    if (startLine <= endLine)
                    {
                        var expectedIdent = this.CalculateLengthBetweenFirstNodeOnLineAndOpenBracket(ast, maintainer, firstCildNode);
                        if (expectedIdent != -1)
                        {
                            newIndentation = fromAllParentNodesRelativeIndentation + expectedIdent - currentIndentation;
                            updateIndentations(startLine, endLine, newIndentation);
                        }
                    }
                }
                else
                {
                    var endLine = maintainer.GetEndLine(ast, node);

                    newIndentation = fromAllParentNodesRelativeIndentation + this.IndentationSize - currentIndentation;
                    updateIndentations(startLine, endLine, newIndentation);
                }
            }

            base.Indent(ast, maintainer, node, updateIndentations);
        }

        /// <summary>   Places spaces around the specified node. </summary>
        /// <param name="node">         The node. </param>
        /// <param name="ast">          Abstract syntax tree object. </param>
        /// <param name="maintainer">   The maintainer. </param>
        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            var operationContext = this.formatter.FormatOperationContext;

            this.spacingFormatter.Format(node, operationContext);
        }

        /// <summary>   Wraps the specified node. </summary>
        /// <param name="ast">              Abstract syntax tree object. </param>
        /// <param name="maintainer">       The maintainer. </param>
        /// <param name="node">             The node. </param>
        /// <param name="indentations">     The indentations. </param>
        /// <param name="wrapFunction">     The wrap function. </param>
        public override void Wrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, Action<Node, IndentationMaintainer> wrapFunction)
        {
            var opContext = this.formatter.FormatOperationContext;

            this.wrappingFormatter.Wrap(node, opContext, true, wrapFunction, ((CSCodeFormatter)this.formatter).IndentNode);

            // ensure all elements that do not need wrapping but are on new line are indented
            var segmentNodes = opContext.Ast.GetChildNodes(node);
            var wrapElements = this.wrappingFormatter.WrappingProvider.GetWrapElements(node, opContext);
            var indentElements = segmentNodes.Except(wrapElements);

            foreach (var segmentNode in indentElements)
            {
                wrapFunction(segmentNode, indentations);
            }
        }

        /// <summary>   Un-wraps the specified node. </summary>
        /// <param name="ast">          Abstract syntax tree object. </param>
        /// <param name="maintainer">   The maintainer. </param>
        /// <param name="node">         The node. </param>
        /// <param name="indentations"> The indentations. </param>
        /// <param name="wrapFunction"> The wrap function. </param>
        public override void UnWrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, Action<Node, IndentationMaintainer> wrapFunction)
        {
            base.UnWrap(ast, maintainer, node, indentations, wrapFunction);

            var opContext = this.formatter.FormatOperationContext;
            this.wrappingFormatter.UnWrap(node, opContext, indentations);
        }

        /// <summary>   Inserts a new line node. </summary>
        /// <param name="node">         The node. </param>
        /// <param name="ast">          Abstract syntax tree object. </param>
        /// <param name="maintainer">   The maintainer. </param>
        public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            this.newLineFormatter.Format(node, this.formatter.FormatOperationContext, false);
        }

        /// <summary>   Calculates the length between first node on line and open bracket. </summary>
        /// <param name="ast">          Abstract syntax tree object. </param>
        /// <param name="maintainer">   The maintainer. </param>
        /// <param name="openBracket">  The open bracket. </param>
        /// <returns>   An int. </returns>
        private int CalculateLengthBetweenFirstNodeOnLineAndOpenBracket(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node openBracket)
        {
            if (openBracket == Node.None)
            {
                return -1;
            }

            var firstNodeOnLine = maintainer.GetFirstNodeOnLine(ast, openBracket);
            var firstColumn = maintainer.GetStartColumn(ast, openBracket);
            var secondColumn = maintainer.GetStartColumn(ast, firstNodeOnLine);
            if (firstColumn == secondColumn)
            {
                return this.GetIndentationOfPreviousSegmentNode(ast, maintainer, ast.GetParentNode(openBracket));
            }

            var length = firstColumn - secondColumn;

            var parent = ast.GetParentNode(openBracket);
            var commaNode = ast.GetChildNodes(parent).FirstOrDefault(child => ast.GetSyntaxTag(child) == (int)Tag.Comma);
            var firstNodeOnAnotherLine = maintainer.GetFirstNodeOnLine(ast, commaNode);

            if (firstNodeOnAnotherLine != commaNode)
            {
                length++;
            }

            return length;
        }

        /// <summary>   Gets the indentation of previous segment node. </summary>
        /// <param name="ast">          Abstract syntax tree object. </param>
        /// <param name="maintainer">   The maintainer. </param>
        /// <param name="segmentNode">  The segment node. </param>
        /// <returns>   An int. </returns>
        private int GetIndentationOfPreviousSegmentNode(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node segmentNode)
        {
            if (segmentNode == Node.None)
            {
                return 0;
            }

            var prevNode = ast.GetLeftSisterNode(segmentNode);
            while (prevNode != Node.None)
            {
                var prevEnd = maintainer.GetEndLocation(ast, prevNode);
                var firstNodeOnLine = maintainer.GetFirstNodeOnLine(ast, prevNode);
                return prevEnd.Column - maintainer.GetStartColumn(ast, firstNodeOnLine);
            }

            return 0;
        }
    }
}
