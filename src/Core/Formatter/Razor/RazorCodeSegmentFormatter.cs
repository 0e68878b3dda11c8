using System;
using Telerik.JustCode.CodeStyleSettings.Razor;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Razor.RazorCodeSegmentFormatters.AspectFormatters;

namespace Telerik.JustCode.Formatter.Razor
{
    /// <summary>
    /// Base class for all classes that maintain formatting on a specific node type of the Razor tree.
    /// Whitespace belongs to the text nodes, so the line breaks are placed in the whitespace that stands
    /// between two nodes.
    /// </summary>
    internal abstract class RazorCodeSegmentFormatter
    {
        protected readonly RazorCodeFormatter formatter;

        protected internal RazorCodeSegmentFormatter(Model model, RazorCodeFormatter formatter)
        {
            this.formatter = formatter;
        }

        public RazorCodeStyleSettings CurrentSettings
        {
            get { return this.formatter.CurrentSettings; }
        }

        protected internal int IndentationSize
        {
            get { return this.formatter.IndentationSize; }
        }

        public virtual void Format(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node)
        {
        }

        public virtual void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
        }

        /// <summary>
        /// Indents the lines of the node; the base indents the children, each by its own formatter.
        /// </summary>
        public virtual void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<int, int, int> updateIndentation)
        {
            ast.ApplyActionToChildrenIfNotSynthetic(node, this.formatter.IndentNode);
        }

        /// <summary>
        /// Puts node2 at the start of a new line when something else stands before it on its line: the spaces
        /// before it become a line break.
        /// </summary>
        /// <returns>True when a line break was inserted.</returns>
        protected internal bool EnsureWrapIfNot(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node1, Node node2)
        {
            if (node1 == Node.None || node2 == Node.None || ast.IsSyntheticNode(node1) || ast.IsSyntheticNode(node2))
            {
                return false;
            }

            Location start = maintainer.GetStartLocation(ast, node2);
            Location from = this.SkipWhiteSpaceBefore(maintainer, start, false);
            if (!start.Exists || from.Column == 1)
            {
                return false;
            }

            maintainer.ReplaceText(from, start, Environment.NewLine);
            this.formatter.AddLines(from.Line, 1);
            return true;
        }

        /// <summary>
        /// Places the node on a new line or joins it to the line of the text before it, as the new-line settings
        /// say; a node that is already placed so is left alone.
        /// </summary>
        protected internal void EnsureNodeOnNewLine(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, bool? placeNodeOnNewLine, bool? isNodeOnSameLine, bool spaceNodeOnSameLine)
        {
            if (!placeNodeOnNewLine.HasValue || !isNodeOnSameLine.HasValue || placeNodeOnNewLine.Value != isNodeOnSameLine.Value)
            {
                return;
            }

            Node previous = RazorAspectFormatterInteropHelper.GetNonEmptyPreviousNode(ast, maintainer, node);
            if (previous == Node.None)
            {
                return;
            }

            if (placeNodeOnNewLine.Value)
            {
                this.EnsureWrapIfNot(ast, maintainer, previous, node);
                return;
            }

            Location start = maintainer.GetStartLocation(ast, node);
            Location from = this.SkipWhiteSpaceBefore(maintainer, start, true);
            if (from.Line < start.Line && from.Line > 0)
            {
                maintainer.ReplaceText(from, start, spaceNodeOnSameLine ? " " : string.Empty);
                this.formatter.AddLines(from.Line, from.Line - start.Line);
            }
        }

        /// <summary>
        /// The location after the last text before the location: back over spaces and tabs, and over line breaks
        /// too when acrossLines.
        /// </summary>
        private Location SkipWhiteSpaceBefore(FormatModificationsMaintainer maintainer, Location location, bool acrossLines)
        {
            int line = location.Line;
            int column = location.Column;
            string content = maintainer.GetLineContent(line);
            while (line > 0)
            {
                while (column > 1 && column - 2 < content.Length && (content[column - 2] == ' ' || content[column - 2] == '\t'))
                {
                    column--;
                }

                if (column > 1 || !acrossLines || line == 1)
                {
                    break;
                }

                line--;
                content = maintainer.GetLineContent(line);
                column = content.Length + 1;
            }

            return new Location(line, column);
        }
    }
}
