using System;
using System.Collections.Generic;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Wrapping;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.Formatter.JavaScript
{
    internal class JavaScriptCodeSegmentFormatter
    {
        protected readonly JavaScriptCodeFormatter formatter;
        
        protected internal JavaScriptCodeSegmentFormatter(Model model, JavaScriptCodeFormatter formatter)
        {
            this.formatter = formatter;
        }

        public JavaScriptCodeStyleSettings CurrentSettings
        {
            get
            {
                return this.formatter.CurrentSettings;
            }
        }

        protected internal int IndentationSize
        {
            get
            {
                return this.formatter.IndentationSize;
            }
        }

        public virtual void Wrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, Action<Node, IndentationMaintainer> wrapFunction)
        {
            foreach (Node child in ast.GetChildNodes(node))
            {
                wrapFunction(child, indentations);
            }
        }

        public virtual void Format(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node)
        {
            Action<Node, Node, LearnableBoolCodeStyleOption> wrap = (node1, node2, option) => { this.EnsureWrap(ast, maintainer, node1, node2, option); };
            Action<Node, Node, LearnableBoolCodeStyleOption> unWrap = (node1, node2, option) => { this.EnsureUnwrap(ast, maintainer, node1, node2, option); };
            Action<Node, Node, LearnableBoolCodeStyleOption> space = (node1, node2, option) => { this.EnsureSpace(ast, maintainer, node1, node2, option); };
            Action<Node, Node, int> minEmptyLines = (node1, node2, rows) => { this.EnsureAtLeastNEmptyRowsBetweenNodes(ast, maintainer, node1, node2, rows); };
            Action<Node, Node, int> maxEmptyLines = (node1, node2, rows) => { this.EnsureAtMostNEmptyRowBetweenNodes(ast, maintainer, node1, node2, rows); };

            // Ensure there is at most one empty row between visible child nodes
            this.EnsureOnlyOneEmptyRowBetweenChildNodes(ast, maintainer, node);

            this.EnsureOnlyOneSpaceBetweenChildrenNodes(ast, maintainer, node);

            JavaScriptCodeFormattingActions cfa = new JavaScriptCodeFormattingActions()
            {
                Wrap = wrap,
                UnWrap = unWrap,
                Space = space,
                MinEmptyLines = minEmptyLines,
                MaxEmptyLines = maxEmptyLines
            };
            this.Operate(ast, maintainer, node, cfa);
        }

        /// <summary>
        /// Indents the lines of the node; the base indents the children that exist, each by its own formatter.
        /// </summary>
        public virtual void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<int, int, int> updateIndentation)
        {
            ast.ApplyActionToChildrenIfNotSynthetic(node, this.formatter.IndentNode);
        }

        public virtual void Learn(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<LearnableBoolCodeStyleOption, bool> learnAction, Dictionary<int, int> lineIndentations)
        {
            Action<Node, Node, LearnableBoolCodeStyleOption> wrap = (node1, node2, option) => { LearnWrap(ast, maintainer, node1, node2, option, learnAction); };
            Action<Node, Node, LearnableBoolCodeStyleOption> unWrap = (node1, node2, option) => { LearnUnwrap(ast, maintainer, node1, node2, option, learnAction); };
            Action<Node, Node, LearnableBoolCodeStyleOption> space = (node1, node2, option) => { LearnSpace(ast, maintainer, node1, node2, option, learnAction); };
            Action<Node, Node, int> minEmptyLines = (node1, node2, rows) => { this.LearnSpaceEmptyRowsBetweenNodes(ast, maintainer, node1, node2, rows, learnAction); };
            Action<Node, Node, int> maxEmptyLines = (node1, node2, rows) => { this.LearnSpaceEmptyRowsBetweenNodes(ast, maintainer, node1, node2, rows, learnAction); };

            JavaScriptCodeFormattingActions cfa = new JavaScriptCodeFormattingActions()
            {
                Wrap = wrap,
                UnWrap = unWrap,
                Space = space,
                MinEmptyLines = minEmptyLines,
                MaxEmptyLines = maxEmptyLines
            };
            this.Operate(ast, maintainer, node, cfa);
            this.LearnIndentaions(ast, maintainer, node, learnAction, lineIndentations);
        }

        private void LearnSpaceEmptyRowsBetweenNodes(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node1, Node node2, int rows, Action<LearnableBoolCodeStyleOption, bool> learnAction)
        {
        }

        protected internal virtual void Operate(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, JavaScriptCodeFormattingActions codeFormattingActions)
        {
            this.Operate(ast, node, codeFormattingActions);
        }

        protected internal virtual void Operate(SyntaxTree ast, Node node, JavaScriptCodeFormattingActions codeFormattingActions)
        {
        }

        /// <summary>
        /// Learn indentaions for each segment
        /// </summary>
        /// <param name="ast">Current model</param>
        /// <param name="maintainer">Details for all modifications</param>
        /// <param name="node">Current node</param>
        protected internal virtual void LearnIndentaions(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<LearnableBoolCodeStyleOption, bool> learnAction, Dictionary<int, int> lineIndentations)
        {
        }

        protected internal static void LearnSpace(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node1, Node node2, LearnableBoolCodeStyleOption option, Action<LearnableBoolCodeStyleOption, bool> learnAction)
        {
            if (maintainer.GetEndLine(ast, node1) == maintainer.GetStartLine(ast, node2))
            {
                learnAction((option), !(maintainer.GetEndColumn(ast, node1) == maintainer.GetStartColumn(ast, node2)));
            }
        }

        protected internal static void LearnWrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node1, Node node2, LearnableBoolCodeStyleOption option, Action<LearnableBoolCodeStyleOption, bool> learnAction)
        {
            learnAction((option), !(maintainer.GetEndLine(ast, node1) == maintainer.GetStartLine(ast, node2)));
        }

        protected internal static void LearnUnwrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node1, Node node2, LearnableBoolCodeStyleOption option, Action<LearnableBoolCodeStyleOption, bool> learnAction)
        {
            learnAction((option), maintainer.GetEndLine(ast, node1) == maintainer.GetStartLine(ast, node2));
        }

        /// <summary>
        /// Ensures at most one empty row between nodes
        /// </summary>
        /// <param name="ast">Current model</param>
        /// <param name="maintainer">Details for all modifications</param>
        /// <param name="node1">First node</param>
        /// <param name="node2">Second node</param>
        protected internal void EnsureOnlyOneEmptyRowBetweenNodes(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node1, Node node2)
        { // Ensures at most one empty row between nodes
            this.EnsureAtMostNEmptyRowBetweenNodes(ast, maintainer, node1, node2, 1);
        }

        /// <summary>
        /// Ensures at most one empty row between nodes
        /// </summary>
        /// <param name="ast">Current model</param>
        /// <param name="maintainer">Details for all modifications</param>
        /// <param name="nodes">All nodes</param>
        protected internal void EnsureOnlyOneEmptyRowBetweenNodes(SyntaxTree ast, FormatModificationsMaintainer maintainer, IEnumerable<Node> nodes)
        {
            if ((bool)CurrentSettings.General.AdjustNewlines)
            {   // Custom at most one empty row
                Node tmpNode = Node.None;
                foreach (var node in nodes)
                {
                    if (!ast.IsSyntheticNode(node)) // Skip synthetic nodes
                    {
                        if (tmpNode != Node.None)
                        {
                            this.EnsureOnlyOneEmptyRowBetweenNodes(ast, maintainer, tmpNode, node);
                        }
                        tmpNode = node;
                    }
                }
            }
        }

        /// <summary>
        /// Ensures at most one empty row between child nodes
        /// </summary>
        /// <param name="ast">Current model</param>
        /// <param name="maintainer">Details for all modifications</param>
        /// <param name="node">Current node</param>
        protected internal void EnsureOnlyOneEmptyRowBetweenChildNodes(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node)
        {
            if (maintainer.GetStartLine(ast, node) == 0)
            {
                return;
            }

            if ((bool)this.CurrentSettings.General.AdjustNewlines)
            {   // Custom at most one empty row
                int childCount = ast.GetChildCount(node);
                if (childCount > 0)
                {
                    Node tmpNode = Node.None;
                    for (int i = 0; i < childCount; i++)
                    {
                        Node child = ast.GetChildNode(node, i);
                        if (!ast.IsSyntheticNode(child)) // Skip synthetic nodes
                        {
                            if (tmpNode != Node.None)
                            {
                                this.EnsureOnlyOneEmptyRowBetweenNodes(ast, maintainer, tmpNode, child);
                            }
                            tmpNode = child;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ensures space between nodes on the same row (with respect to
        /// the user preference)
        /// <para>Do not use if synthetic nodes are involved</para>
        /// </summary>
        /// <param name="ast">Current model</param>
        /// <param name="maintainer">Details for all modifications</param>
        /// <param name="node1">First node</param>
        /// <param name="node2">Second node</param>
        /// <param name="option">User preference</param>
        protected internal void EnsureSpace(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node1, Node node2, LearnableBoolCodeStyleOption option)
        {
            this.EnsureSpace(ast, maintainer, node1, node2, option, true);
        }

        /// <summary>
        /// Ensures space between nodes on the same row (with respect to
        /// the user preference)
        /// <para>Do not use if synthetic nodes are involved</para>
        /// </summary>
        /// <param name="ast">Current model</param>
        /// <param name="maintainer">Details for all modifications</param>
        /// <param name="node1">First node</param>
        /// <param name="node2">Second node</param>
        /// <param name="option">User preference</param>
        /// <param name="keepEmptyLines">Whether nodes on different lines are left
        /// untouched.</param>
        protected internal void EnsureSpace(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node1, Node node2, LearnableBoolCodeStyleOption option, bool keepEmptyLines)
        {
            if (ast.GetStartLine(node1) != 0) // Skip nodes without location
            {
                int endLine = maintainer.GetEndLine(ast, node1);
                int startLine = maintainer.GetStartLine(ast, node2);

                if ((bool)this.CurrentSettings.General.AdjustSpaces)
                {   // Custom space
                    if (keepEmptyLines && endLine != startLine)
                    {   // Do not fix spaces that involve nodes in different lines
                        return;
                    }

                    int endColumn = maintainer.GetEndColumn(ast, node1);
                    int startColumn = maintainer.GetStartColumn(ast, node2);

                    if ((bool)option) // Single space strategy
                    {
                        if ((startColumn - endColumn != 1) && this.OnlyWhiteSpacesBetweenNodes(ast, node1, node2, maintainer))
                        { // If there is text between them don't do anything
                            maintainer.ReplaceText(endLine, endColumn, startLine, startColumn, " ");
                        }
                    }
                    else // No intermediate space strategy
                    {
                        if ((endColumn != startColumn) && this.OnlyWhiteSpacesBetweenNodes(ast, node1, node2, maintainer)) // If there is text between them don't do anything
                        {
                            maintainer.ReplaceText(endLine, endColumn, startLine, startColumn, string.Empty);
                        }
                    }
                }
            }
        }

        private bool OnlyWhiteSpacesBetweenNodes(SyntaxTree ast, Node node1, Node node2, FormatModificationsMaintainer maintainer)
        {
            Location endLocation = maintainer.GetEndLocation(ast, node1);
            Location startLocation = maintainer.GetStartLocation(ast, node2);

            if (endLocation == startLocation)
            {
                return true;
            }

            string inBetweenNodesContent = maintainer.GetContent(endLocation.Line, endLocation.Column, startLocation.Line, startLocation.Column - 1);

            return inBetweenNodesContent.Trim() == string.Empty;
        }

        /// <summary>
        /// Ensures new line is added between nodes
        /// (with respect to the user preference)
        /// </summary>
        /// <param name="ast">Current model</param>
        /// <param name="maintainer">Details for all modifications</param>
        /// <param name="node1">First node</param>
        /// <param name="node2">Second node</param>
        /// <param name="option">User preference</param>
        protected internal void EnsureWrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node1, Node node2, LearnableBoolCodeStyleOption option)
        {
            if (!ast.IsSyntheticNode(node1) && !ast.IsSyntheticNode(node2) && (bool)this.CurrentSettings.General.AdjustNewlines)
            {   // Custom newline
                if ((bool)option)
                {
                    if (maintainer.GetEndLine(ast, node1) == maintainer.GetStartLine(ast, node2))
                    {
                        maintainer.ReplaceText(maintainer.GetEndLine(ast, node1),
                                maintainer.GetEndColumn(ast, node1),
                                maintainer.GetEndLine(ast, node1),
                                maintainer.GetEndColumn(ast, node1),
                                Environment.NewLine);

                        int modificationLine = maintainer.GetEndLine(ast, node1);
                        this.formatter.AddLines(modificationLine, 1);
                    }
                    else // Remove empty rows between the nodes
                    {
                        this.EnsureZeroEmptyRowBetweenNodes(ast, maintainer, node1, node2);
                    }
                }
                else if (maintainer.GetEndLine(ast, node1) != maintainer.GetStartLine(ast, node2))
                {
                    int removedLines = maintainer.GetStartLine(ast, node2) - maintainer.GetEndLine(ast, node1);
                    maintainer.ReplaceText(maintainer.GetEndLine(ast, node1),
                                maintainer.GetEndColumn(ast, node1),
                                maintainer.GetStartLine(ast, node2),
                                maintainer.GetStartColumn(ast, node2),
                                string.Empty);

                    int modificationLine = maintainer.GetEndLine(ast, node1);
                    this.formatter.AddLines(modificationLine, -removedLines);
                }
            }
        }

        /// <summary>
        /// Ensures new line is not added between nodes
        /// </summary>
        /// <param name="ast">Current model</param>
        /// <param name="maintainer">Details for all modifications</param>
        /// <param name="node1">First node</param>
        /// <param name="node2">Second node</param>
        /// <param name="option">User preference</param>
        protected internal void EnsureUnwrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node1, Node node2, LearnableBoolCodeStyleOption option)
        {
            if (!(bool)option) return;
            this.EnsureUnwrap(ast, maintainer, node1, node2);
        }

        /// <summary>
        /// Ensures new line is not added between nodes
        /// <para>Used for custom formatting</para>
        /// </summary>
        /// <param name="ast">Current model</param>
        /// <param name="maintainer">Details for all modifications</param>
        /// <param name="node1">First node</param>
        /// <param name="node2">Second node</param>
        protected internal bool EnsureUnwrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node1, Node node2)
        {
            if (!ast.IsSyntheticNode(node1) && !ast.IsSyntheticNode(node2) && (bool)this.CurrentSettings.General.AdjustNewlines)
            {   // Custom newline
                if ((maintainer.GetEndLine(ast, node1) != maintainer.GetStartLine(ast, node2)) && 
                    WrappingProviderHelper<JavaScriptCodeStyleSettings>.HasOnlyWhitespacesBetweenNodes(ast, maintainer, node1, node2))
                {
                    int removedLines = maintainer.GetStartLine(ast, node2) - maintainer.GetEndLine(ast, node1);
                    maintainer.ReplaceText(maintainer.GetEndLine(ast, node1),
                            maintainer.GetEndColumn(ast, node1),
                            maintainer.GetStartLine(ast, node2),
                            maintainer.GetStartColumn(ast, node2),
                            string.Empty);

                    int modificationLine = maintainer.GetEndLine(ast, node1);
                    this.formatter.AddLines(modificationLine, -removedLines);
                    return true;
                }
            }
            return false;
        }

        protected bool IsExceedMaxLenght(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations)
        {
            Node firstNodeOnLine = maintainer.GetFirstNodeOnLine(ast, node);
            int nodeIndentation = indentations.GetIndentationForLineFixed(maintainer.GetStartLine(ast, node));
            int lineLengthToClosingParenthesis = maintainer.GetEndColumnOnStartLine(ast, node);
            int totalLineLength = lineLengthToClosingParenthesis - maintainer.GetStartColumn(ast, firstNodeOnLine) + nodeIndentation;

            if (totalLineLength > this.CurrentSettings.Wrapping.MaxLineLength.Value)
                return true;

            return false;
        }

        protected bool IsExceedMaxLenght(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node leftNode, Node rightNode, IndentationMaintainer indentations)
        {
            Node firstNodeOnLine = maintainer.GetFirstNodeOnLine(ast, leftNode);
            int nodeIndentation = indentations.GetIndentationForLineFixed(maintainer.GetStartLine(ast, leftNode));
            int rightNodeEndColumnOnLine = maintainer.GetEndColumnOnStartLine(ast, rightNode);
            int totalLineLength = rightNodeEndColumnOnLine - maintainer.GetStartColumn(ast, firstNodeOnLine) + nodeIndentation;

            if (totalLineLength >= this.CurrentSettings.Wrapping.MaxLineLength.Value)
                return true;

            return false;
        }

        protected internal bool EnsureWrapIfExceedMaxLenght(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node leftNode, Node rightNode, IndentationMaintainer indentations)
        {
            return this.IsExceedMaxLenght(ast, maintainer, leftNode, rightNode, indentations) && this.EnsureWrapIfNot(ast, maintainer, leftNode, rightNode);
        }

        protected internal bool EnsureWrapIfNot(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node1, Node node2)
        {
            if (ast.DoesTextuallyExist(node1, true) && ast.DoesTextuallyExist(node2, true) && (bool)this.CurrentSettings.General.AdjustNewlines
                && maintainer.GetEndLine(ast, node1) == maintainer.GetStartLine(ast, node2))
            {
                maintainer.ReplaceText(maintainer.GetEndLine(ast, node1),
                                maintainer.GetEndColumn(ast, node1),
                                maintainer.GetEndLine(ast, node1),
                                maintainer.GetEndColumn(ast, node1),
                                Environment.NewLine);

                int modificationLine = maintainer.GetEndLine(ast, node1);
                this.formatter.AddLines(modificationLine, 1);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Ensures only one space exists between children nodes
        /// </summary>
        /// <param name="ast">Current model</param>
        /// <param name="maintainer">Details for all modifications</param>
        /// <param name="node">Current node</param>
        protected internal void EnsureOnlyOneSpaceBetweenChildrenNodes(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node)
        {
            if (maintainer.GetStartLine(ast, node) == 0) // There is no textual location in this node
            {
                return;
            }

            int childCount = ast.GetChildCount(node);
            for (int i = 0; i < childCount - 1; i++)
            {
                Node child = ast.GetChildNode(node, i);
                Node nextNode = ast.GetChildNode(node, i + 1);

                int endLine = maintainer.GetEndLine(ast, child);
                int startLine = maintainer.GetStartLine(ast, nextNode);

                if (!(bool)this.CurrentSettings.General.AdjustSpaces || endLine != startLine)
                {
                    continue;
                }

                int endColumn = maintainer.GetEndColumn(ast, child);
                int startColumn = maintainer.GetStartColumn(ast, nextNode);

                // Custom space leave one space between child items
                if (startColumn - endColumn > 1 && this.OnlyWhiteSpacesBetweenNodes(ast, child, nextNode, maintainer))
                { // Only replace the gap when it holds nothing but whitespace
                    maintainer.ReplaceText(endLine, endColumn, startLine, startColumn, " ");
                }
            }
        }

        /// <summary>
        /// Ensures there is no empty line between nodes
        /// </summary>
        /// <param name="ast">Current model</param>
        /// <param name="maintainer">Details for all modifications</param>
        /// <param name="node1">First node</param>
        /// <param name="node2">Second node</param>
        protected void EnsureZeroEmptyRowBetweenNodes(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node1, Node node2)
        {
            this.EnsureAtMostNEmptyRowBetweenNodes(ast, maintainer, node1, node2, 0);
        }

        private void EnsureAtMostNEmptyRowBetweenNodes(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node1, Node node2, int rows)
        {
            maintainer.EnsureAtMostNEmptyRowBetweenNodes(ast, node1, node2, rows, this.formatter.AddLines);
        }

        /// <summary>
        /// Ensures there are at least N empty rows between two nodes
        /// </summary>
        /// <param name="ast">Current model</param>
        /// <param name="maintainer">Details for all modifications</param>
        /// <param name="node1">First node</param>
        /// <param name="node2">Second node</param>
        /// <param name="emptyRows">Minimum empty rows</param>
        protected internal void EnsureAtLeastNEmptyRowsBetweenNodes(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node1, Node node2, int emptyRows)
        {
            int startLine = maintainer.GetEndLine(ast, node1);
            int endLine = maintainer.GetStartLine(ast, node2);

            if (startLine == 0 || endLine == 0) // There is no textual location in this node
            {
                return;
            }

            bool oneRow = startLine != endLine;
            int currentEmptyRowsCount = oneRow ? 0 : -1;
            if (oneRow)
            {
                for (int i = startLine + 1; i <= endLine; i++)
                {
                    if (maintainer.IsEmptyLine(i, true)) // Check whether the current row is an empty row
                    {
                        currentEmptyRowsCount++;
                    }
                    else if (currentEmptyRowsCount < emptyRows)
                    {
                        for (int j = emptyRows - currentEmptyRowsCount; j > 0; j--)
                        {
                            // At the end of the line, after a comment that follows the first node
                            int endColumn = maintainer.GetLineContent(maintainer.GetEndLine(ast, node1)).Length + 1;
                            maintainer.ReplaceText(maintainer.GetEndLine(ast, node1),
                                    endColumn,
                                    maintainer.GetEndLine(ast, node1),
                                    endColumn,
                                    Environment.NewLine);

                            this.formatter.AddLines(startLine, 1);
                        }

                        break;
                    }
                }
            }
            else
            {
                for (int i = 0; i <= emptyRows; i++)
                {
                    maintainer.ReplaceText(maintainer.GetEndLine(ast, node1),
                                    maintainer.GetEndColumn(ast, node1),
                                    maintainer.GetEndLine(ast, node1),
                                    maintainer.GetEndColumn(ast, node1),
                                    Environment.NewLine);

                    this.formatter.AddLines(startLine, 1);
                }
            }
        }

        public virtual void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
        }

        public virtual void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
        }

        public virtual void UnWrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, Action<Node, IndentationMaintainer> wrapFunction)
        {
            foreach (Node child in ast.GetChildNodes(node))
            {
                wrapFunction(child, indentations);
            }
        }
    }
}
