/*
 * Shared formatting logic for C# syntax nodes: a subclass states its rules once in Operate as
 * calls on a set of five delegates, which receive two nodes and either a style option or a row
 * count. Format binds those delegates to methods that rewrite text through the
 * FormatModificationsMaintainer, and Learn binds the same delegates to methods that only measure
 * the current layout and report option values through learnAction, so one rule set both applies
 * and infers a style. Each edit here that adds or removes line breaks is followed by
 * formatter.AddLines with the line and the signed count, keeping the formatter's line bookkeeping
 * in step with the text. A line or location of 0 is treated throughout as a node that has no
 * position in the text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;

namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// Base class for all classes that maintain formatting on a specific syntax node type.
    /// </summary>
    internal abstract class CSCodeSegmentFormatter
    {
        /// <summary>
        /// The maximum number of elements to wrap.
        /// </summary>
        protected const int MaxWrapElements = 2000;

        #region Fields

        protected readonly CodeFormatter<CSharpCodeStyleSettings> formatter;

        #endregion

        #region Constructor

        protected internal CSCodeSegmentFormatter(Model model, CodeFormatter<CSharpCodeStyleSettings> formatter)
        {
            this.formatter = formatter;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Read through the formatter on each access rather than cached, so settings changed on the
        /// formatter take effect at once.
        /// </summary>
        public CSharpCodeStyleSettings CurrentSettings
        {
            get
            {
                return this.formatter.CurrentSettings;
            }
        }

        public int IndentationSize
        {
            get
            {
                return this.formatter.IndentationSize;
            }
        }

        #endregion

        /// <summary>
        /// Wraps the node content and informs the indetations maintainer to increase the indentation.
        /// </summary>
        /// <param name="ast">The current syntax tree.</param>
        /// <param name="maintainer">The modifications maintainer.</param>
        /// <param name="node">The current node.</param>
        /// <param name="indentations">The current indentation calculator.</param>
        /// <param name="wrapFunction">The wrap method to execute to wrap the children or this node.</param>
        public virtual void Wrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, Action<Node, IndentationMaintainer> wrapFunction)
        {
            // The base only recurses: each child goes to wrapFunction with the same indentation
            // maintainer, unchanged; subclasses that wrap their own content override this.
            foreach (var child in ast.GetChildNodes(node))
            {
                wrapFunction(child, indentations);
            }
        }

        /// <summary>
        /// Unwraps the node content and informs the indetations maintainer to decrease the indentation.
        /// </summary>
        /// <param name="ast">The current syntax tree.</param>
        /// <param name="maintainer">The modifications maintainer.</param>
        /// <param name="node">The current node.</param>
        /// <param name="indentations">The current indentation calculator.</param>
        /// <param name="wrapFunction">The wrap method to execute to wrap the children or this node.</param>
        public virtual void UnWrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, Action<Node, IndentationMaintainer> wrapFunction)
        {
            // As in Wrap, the base only hands each child to the same callback with the same
            // indentation maintainer.
            foreach (var child in ast.GetChildNodes(node))
            {
                wrapFunction(child, indentations);
            }
        }

        /// <summary>
        /// Formats the given node, using the formatting maintainer to modify the syntax tree (e.g. whitespace, adjacency, wrap and unwrap operations)
        /// </summary>
        /// <param name="ast">The current syntax tree.</param>
        /// <param name="maintainer">The modifications maintainer.</param>
        /// <param name="node">The current node.</param>
        public virtual void Format(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node)
        {
            // The delegates capture ast and maintainer, so rules in Operate name only the two
            // nodes and the option or row count.
            Action<Node, Node, LearnableBoolCodeStyleOption> wrap = (node1, node2, option) => this.EnsureWrap(ast, maintainer, node1, node2, option);
            Action<Node, Node, LearnableBoolCodeStyleOption> unwrap = (node1, node2, option) => this.EnsureUnwrap(ast, maintainer, node1, node2, option);
            Action<Node, Node, LearnableBoolCodeStyleOption> space = (node1, node2, option) => this.EnsureSpace(ast, maintainer, node1, node2, option);
            Action<Node, Node, int> minEmptyLines = (node1, node2, rows) => this.EnsureAtLeastNEmptyRowsBetweenNodes(ast, maintainer, node1, node2, rows);
            // The upper bound on empty rows is left to the maintainer; passing AddLines lets it
            // record how many lines it removed.
            Action<Node, Node, int> maxEmptyLines = (node1, node2, rows) => maintainer.EnsureAtMostNEmptyRowBetweenNodes(ast, node1, node2, rows, this.formatter.AddLines);

            // General cleanup runs before the node's own rules: surplus blank lines and surplus
            // spaces between children are collapsed, each only when its settings allow.
            this.EnsureOnlyOneEmptyRowBetweenChildNodes(ast, maintainer, node);
            this.EnsureOnlyOneSpaceBetweenChildrenNodes(ast, maintainer, node);

            CSCodeFormattingActions codeFormattingActions = new CSCodeFormattingActions
            {
                Wrap = wrap,
                UnWrap = unwrap,
                Space = space,
                MinEmptyLines = minEmptyLines,
                MaxEmptyLines = maxEmptyLines
            };

            // Operate runs the subclass rules; with these bindings every rule changes the text.
            this.Operate(ast, maintainer, node, codeFormattingActions);
        }

        /// <summary>
        /// No-op hooks in the base; subclasses override the ones they need.
        /// </summary>
        public virtual void Reorder(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node)
        {
        }

        public virtual void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
        }

        public virtual void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
        }

        /// <summary>
        /// Indents the lines of the node; the base indents the children that exist, each by its own formatter.
        /// </summary>
        public virtual void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<int, int, int> updateIndentation)
        {
            // Non-synthetic children are each handed back to formatter.IndentNode, so each child
            // is indented by the formatter chosen for it.
            ast.ApplyActionToChildrenIfNotSynthetic(node, this.formatter.IndentNode);
        }

        public virtual void Learn(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<LearnableBoolCodeStyleOption, bool> learnAction, Dictionary<int, int> lineIndentations)
        {
            // Same delegate shape as Format, but bound to observers that never edit text, so the
            // rules in Operate double as a learner of the document's existing style.
            Action<Node, Node, LearnableBoolCodeStyleOption> wrap = (node1, node2, option) => LearnWrap(ast, maintainer, node1, node2, option, learnAction);
            Action<Node, Node, LearnableBoolCodeStyleOption> unwrap = (node1, node2, option) => LearnUnwrap(ast, maintainer, node1, node2, option, learnAction);
            Action<Node, Node, LearnableBoolCodeStyleOption> space = (node1, node2, option) => LearnSpace(ast, maintainer, node1, node2, option, learnAction);
            // Both empty-row delegates route to LearnSpaceEmptyRowsBetweenNodes, whose body is
            // empty, so rules about empty rows report nothing while learning.
            Action<Node, Node, int> minEmptyLines = (node1, node2, rows) => LearnSpaceEmptyRowsBetweenNodes(ast, maintainer, node1, node2, rows, learnAction);
            Action<Node, Node, int> maxEmptyLines = (node1, node2, rows) => LearnSpaceEmptyRowsBetweenNodes(ast, maintainer, node1, node2, rows, learnAction);
            CSCodeFormattingActions codeFormattingActions = new CSCodeFormattingActions
            {
                Wrap = wrap,
                UnWrap = unwrap,
                Space = space,
                MinEmptyLines = minEmptyLines,
                MaxEmptyLines = maxEmptyLines
            };
            this.Operate(ast, maintainer, node, codeFormattingActions);

            // Indentation is learned after the option rules; the base LearnIndentaions does
            // nothing, so only overriding subclasses fill lineIndentations.
            this.LearnIndentaions(ast, maintainer, node, learnAction, lineIndentations);
        }

        private void LearnSpaceEmptyRowsBetweenNodes(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node1, Node node2, int rows, Action<LearnableBoolCodeStyleOption, bool> learnAction)
        {
        }
        /// <summary>
        /// Subclasses may override either overload; the base forwards to the one without the
        /// maintainer, which holds no rules.
        /// </summary>
        protected internal virtual void Operate(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, CSCodeFormattingActions codeFormattingActions)
        {
            this.Operate(ast, node, codeFormattingActions);
        }

        protected internal virtual void Operate(SyntaxTree ast, Node node, CSCodeFormattingActions codeFormattingActions)
        {
        }

        protected internal virtual void LearnIndentaions(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<LearnableBoolCodeStyleOption, bool> learnAction, Dictionary<int, int> lineIndentations)
        {
        }

        /// <summary>
        /// Spacing is only observed when node1 ends on the line where node2 starts. Equal columns
        /// mean the nodes touch: end 5 and start 5 reports false, end 5 and start 6 reports true.
        /// </summary>
        protected internal static void LearnSpace(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node1, Node node2, LearnableBoolCodeStyleOption option, Action<LearnableBoolCodeStyleOption, bool> learnAction)
        {
            if (maintainer.GetEndLine(ast, node1) == maintainer.GetStartLine(ast, node2))
            {
                learnAction(option, maintainer.GetEndColumn(ast, node1) != maintainer.GetStartColumn(ast, node2));
            }
        }

        protected internal static void LearnWrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node1, Node node2, LearnableBoolCodeStyleOption option, Action<LearnableBoolCodeStyleOption, bool> learnAction)
        {
            // Reports true when the nodes are on different lines, i.e. the code is currently
            // wrapped there.
            learnAction(option, maintainer.GetEndLine(ast, node1) != maintainer.GetStartLine(ast, node2));
        }

        protected internal static void LearnUnwrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node1, Node node2, LearnableBoolCodeStyleOption option, Action<LearnableBoolCodeStyleOption, bool> learnAction)
        {
            // The inverse of LearnWrap: true when both nodes share a line.
            learnAction(option, maintainer.GetEndLine(ast, node1) == maintainer.GetStartLine(ast, node2));
        }

        protected internal void EnsureOnlyOneEmptyRowBetweenNodes(SyntaxTree ast, FormatModificationsMaintainer maintainer, IEnumerable<Node> nodes)
        {
            // Blank lines are only touched when newline adjustment and removal of extra lines are
            // both enabled.
            if (!CurrentSettings.General.AdjustNewlines || !CurrentSettings.BlankLines.RemoveExtraLines)
            {
                return;
            }

            // lastNode holds the previous node that exists in the text; a node missing from the
            // text resets it, so blank lines are only collapsed between two consecutive present
            // nodes, never across a missing one.
            Node lastNode = Node.None;

            foreach (var node in nodes)
            {
                if (!ast.DoesTextuallyExist(node, true))
                {
                    lastNode = Node.None;
                    continue;
                }

                if (lastNode == Node.None)
                {
                    lastNode = node;
                    continue;
                }

                // The maintainer makes the edit and reports removed lines through AddLines.
                maintainer.EnsureOnlyOneEmptyRowBetweenNodes(ast, lastNode, node, this.formatter.AddLines);
                lastNode = node;
            }
        }

        protected internal void EnsureOnlyOneEmptyRowBetweenChildNodes(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node)
        {
            // A parent with no text has no lines between its children to adjust.
            if (!ast.DoesTextuallyExist(node, true))
            {
                return;
            }
            this.EnsureOnlyOneEmptyRowBetweenNodes(ast, maintainer, ast.GetChildNodes(node));
        }

        protected internal void EnsureSpace(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node1, Node node2, LearnableBoolCodeStyleOption option)
        {
            // Default variant keeps blank lines: nodes on different lines are left alone.
            this.EnsureSpace(ast, maintainer, node1, node2, option, true);
        }

        protected internal void EnsureSpace(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node1, Node node2, LearnableBoolCodeStyleOption option, bool keepEmptyLines)
        {
            // A start line of 0 means node1 has no position in the text, so there is nothing to
            // space.
            if (ast.GetStartLine(node1) == 0)
            {
                return;
            }
            int node1EndLine = maintainer.GetEndLine(ast, node1);
            int node2StartLine = maintainer.GetStartLine(ast, node2);
            if (CurrentSettings.General.AdjustSpaces)
            {
                // Only when keepEmptyLines is false can the replacement below span lines and join
                // the nodes.
                if (keepEmptyLines && node1EndLine != node2StartLine)
                {
                    return; //keep the blank lines between the nodes;
                }

                int node1EndColumn = maintainer.GetEndColumn(ast, node1);
                int node2StartColumn = maintainer.GetStartColumn(ast, node2);
                // With the option on exactly one space is wanted: end 8 and start 8 (touching) or
                // end 8 and start 11 (three characters) are both replaced by a single space; end 8
                // and start 9 is left as it is.
                if (option)
                {
                    if (node2StartColumn - node1EndColumn != 1)
                    {
                        // The gap is replaced only if it holds nothing but white space, so a
                        // comment between the nodes is never erased.
                        if (this.OnlyWhiteSpacesBetweenNodes(ast, node1, node2, maintainer))
                        {
                            maintainer.ReplaceText(node1EndLine, node1EndColumn, node2StartLine, node2StartColumn, " ");
                        }
                    }
                }
                else if (node1EndColumn != node2StartColumn && this.OnlyWhiteSpacesBetweenNodes(ast, node1, node2, maintainer))
                {
                    // With the option off any white-space gap is removed so the nodes touch.
                    maintainer.ReplaceText(node1EndLine, node1EndColumn, node2StartLine, node2StartColumn, string.Empty);
                }
            }
        }

        private bool OnlyWhiteSpacesBetweenNodes(SyntaxTree ast, Node node1, Node node2, FormatModificationsMaintainer maintainer)
        {
            Location endLocation = maintainer.GetEndLocation(ast, node1);
            Location startLocation = maintainer.GetStartLocation(ast, node2);
            // Equal locations mean the nodes touch, which counts as an empty white-space gap.
            if (endLocation == startLocation)
            {
                return true;
            }

            // The read stops one column before node2. Trim also drops line breaks, so a gap
            // spanning several blank lines still counts as white space only.
            string currentContent = maintainer.GetContent(endLocation.Line, endLocation.Column, startLocation.Line, startLocation.Column - 1);
            return currentContent.Trim() == string.Empty; //take care of EOL as well
        }

        protected internal void EnsureWrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node1, Node node2, LearnableBoolCodeStyleOption option)
        {
            // Synthetic nodes have no text of their own to break around, and nothing is done
            // unless newline adjustment is enabled.
            if (
                !ast.IsSyntheticNode(node1)
                && !ast.IsSyntheticNode(node2)
                && CurrentSettings.General.AdjustNewlines)
            {
                if (option)
                {
                    // Wrapping is wanted but both nodes share a line, and node2 lies in a code
                    // span as checked by the formatter.
                    if (maintainer.GetEndLine(ast, node1) == maintainer.GetStartLine(ast, node2) && formatter.IsNodeInCodeSpans(node2))
                    {
                        // The line break goes after a comment that stands between the nodes.
                        int column = maintainer.GetEndColumn(ast, node1);
                        column += maintainer.GetContent(maintainer.GetEndLine(ast, node1), column, maintainer.GetEndLine(ast, node1), maintainer.GetStartColumn(ast, node2)).TrimEnd().Length;
                        // The trailing blanks from that column up to node2 are replaced by the
                        // line break, so the new line starts with node2.
                        maintainer.ReplaceText(maintainer.GetEndLine(ast, node1), column, maintainer.GetEndLine(ast, node1), maintainer.GetStartColumn(ast, node2), Environment.NewLine);
                        int line = maintainer.GetEndLine(ast, node1);
                        // One line was added after node1's end line.
                        this.formatter.AddLines(line, 1);
                        return;
                    }

                    // Otherwise the maintainer caps the empty rows between the nodes at zero.
                    this.EnsureZeroEmptyRowBetweenNodes(ast, maintainer, node1, node2);
                }
                else if (maintainer.GetEndLine(ast, node1) != maintainer.GetStartLine(ast, node2) && this.OnlyWhiteSpacesBetweenNodes(ast, node1, node2, maintainer))
                {
                    int removedLines = maintainer.GetStartLine(ast, node2) - maintainer.GetEndLine(ast, node1);
                    maintainer.ReplaceText(maintainer.GetEndLine(ast, node1), maintainer.GetEndColumn(ast, node1), maintainer.GetStartLine(ast, node2), maintainer.GetStartColumn(ast, node2), string.Empty);
                    int line = maintainer.GetEndLine(ast, node1);
                    this.formatter.AddLines(line, -removedLines);
                }
            }
        }

        protected internal void EnsureUnwrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node1, Node node2, LearnableBoolCodeStyleOption option)
        {
            // A false option means unwrapping is not requested here, so nothing is done.
            if (!option)
            {
                return;
            }

            this.EnsureUnwrap(ast, maintainer, node1, node2);
        }

        /// <summary>
        /// Returns true only when it edited the text, so callers can tell whether the nodes were
        /// joined.
        /// </summary>
        protected internal bool EnsureUnwrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node1, Node node2)
        {
            if (ast.DoesTextuallyExist(node1, true) && ast.DoesTextuallyExist(node2, true) && this.CurrentSettings.General.AdjustNewlines)
            {
                int node1EndLine = maintainer.GetEndLine(ast, node1);
                int node2StartLine = maintainer.GetStartLine(ast, node2);
                if (node1EndLine != node2StartLine && this.OnlyWhiteSpacesBetweenNodes(ast, node1, node2, maintainer))
                {
                    maintainer.ReplaceText(node1EndLine, maintainer.GetEndColumn(ast, node1), node2StartLine, maintainer.GetStartColumn(ast, node2), string.Empty);
                    int line = maintainer.GetEndLine(ast, node1);
                    this.formatter.AddLines(line, -(node2StartLine - node1EndLine));
                    return true;
                }

                // Otherwise, when node2 is an opening brace, a block comment that ends the gap may
                // stay, and the brace is joined right after it.
                if (node1EndLine != node2StartLine && ast.GetSyntaxTag(node2) == SyntaxTag.OpenBrace)
                {
                    // After a block comment that ends the text before a brace, only the white space after it is joined.
                    string between = maintainer.GetContent(node1EndLine, maintainer.GetEndColumn(ast, node1), node2StartLine, maintainer.GetStartColumn(ast, node2));
                    int commentEnd = EndOfBlockComment(between);
                    // The comment must be followed by a line break; if it already sits on the
                    // brace's line there is nothing to join.
                    if (commentEnd > 0 && between.IndexOf('\n', commentEnd) >= 0)
                    {
                        int commentLine = node1EndLine + between.Substring(0, commentEnd).Split('\n').Length - 1;
                        int commentColumn = commentLine == node1EndLine ? maintainer.GetEndColumn(ast, node1) + commentEnd : commentEnd - between.LastIndexOf('\n', commentEnd - 1);
                        maintainer.ReplaceText(commentLine, commentColumn, node2StartLine, maintainer.GetStartColumn(ast, node2), " ");
                        this.formatter.AddLines(commentLine, -(node2StartLine - commentLine));
                        return true;
                    }
                }
            }

            return false;
        }

        protected bool IsExceedMaxLenght(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations)
        {
            // The line length is measured from the first node on the node's start line plus that
            // line's indentation, not from the raw start of the line.
            Node firstNodeOnLine = maintainer.GetFirstNodeOnLine(ast, node);
            int currentIndentation = indentations.GetIndentationForLineFixed(maintainer.GetStartLine(ast, node));
            int compareTo = maintainer.GetEndColumnOnStartLine(ast, node);

            // Example: indentation 8, first node at column 9, node ending at column 95 on its
            // start line gives 95 - 9 + 8 = 94, which counts as too long only when it is above
            // MaxLineLength.
            int currentLength = compareTo - maintainer.GetStartColumn(ast, firstNodeOnLine) + currentIndentation;
            if (currentLength > this.CurrentSettings.WrappingSettings.MaxLineLength.Value)
            {
                return true;
            }

            return false;
        }

        protected bool IsExceedMaxLenght(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node leftNode, Node rightNode, IndentationMaintainer indentations)
        {
            // Same measure as the single-node overload, but from leftNode's line to the end of
            // rightNode on its start line, i.e. the length if both stayed together.
            Node firstNodeOnLine = maintainer.GetFirstNodeOnLine(ast, leftNode);
            int currentIndentation = indentations.GetIndentationForLineFixed(maintainer.GetStartLine(ast, leftNode));
            int compareTo = maintainer.GetEndColumnOnStartLine(ast, rightNode);

            int currentLength = compareTo - maintainer.GetStartColumn(ast, firstNodeOnLine) + currentIndentation;
            if (currentLength > this.CurrentSettings.WrappingSettings.MaxLineLength.Value)
            {
                return true;
            }

            return false;
        }

        protected internal bool EnsureWrapIfExceedMaxLenght(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node leftNode, Node rightNode, IndentationMaintainer indentations)
        {
            // Short-circuit order matters: the length is only measured when code wrapping is
            // enabled, and a break is only tried when the line is too long; true means a break was
            // inserted.
            return this.CurrentSettings.WrappingSettings.EnableCodeWrapping && this.IsExceedMaxLenght(ast, maintainer, leftNode, rightNode, indentations) && this.EnsureWrapIfNot(ast, maintainer, leftNode, rightNode);
        }

        protected internal bool EnsureWrapIfNot(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node1, Node node2)
        {
            if (
                !ast.IsSyntheticNode(node1)
                && !ast.IsSyntheticNode(node2)
                && CurrentSettings.General.AdjustNewlines)
            {
                Location node1EndLocation = maintainer.GetEndLocation(ast, node1);
                Location node2StartLocation = maintainer.GetStartLocation(ast, node2);
                // A line of 0 means the node has no position in the text; with neither node placed
                // there is nowhere to break.
                bool node1IsNotInAst = node1EndLocation.Line == 0;
                bool node2IsNotInAst = node2StartLocation.Line == 0;
                if (node1IsNotInAst && node2IsNotInAst)
                {
                    return false;
                }

                int startLine = node1EndLocation.Line;
                int endLine = node2StartLocation.Line;
                int startCol = node1EndLocation.Column;
                int endCol = node2StartLocation.Column;

                // With one node missing, the range collapses onto the other node's location, so a
                // line break is inserted there without removing any text.
                if (node1IsNotInAst)
                {
                    startLine = endLine;
                    startCol = endCol;
                }
                else if (node2IsNotInAst)
                {
                    endLine = startLine;
                    endCol = startCol;
                }

                // Nodes already on different lines are left alone and false is returned.
                if (startLine == endLine)
                {
                    if (!node1IsNotInAst && !node2IsNotInAst)
                    {
                        string nodesContent = maintainer.GetContent(startLine, startCol, endLine, endCol);

                        // The line break before a brace goes after a block comment that ends the text between the nodes.
                        int node2Tag = ast.GetSyntaxTag(node2);
                        // For a brace, the break moves past a block comment that ends the gap;
                        // Math.Max turns the -1 "no such comment" result into 0.
                        int commentEnd = node2Tag == SyntaxTag.OpenBrace || node2Tag == SyntaxTag.CloseBrace ? Math.Max(0, EndOfBlockComment(nodesContent)) : 0;
                        // The replaced range starts after any such comment and is then widened
                        // over following spaces and tabs, so they are replaced by the line break
                        // rather than left at a line end.
                        startCol += commentEnd;
                        endCol = startCol;
                        if (!string.IsNullOrEmpty(nodesContent))
                        {
                            for (int i = commentEnd; i < nodesContent.Length; i++)
                            {
                                if (nodesContent[i] == ' ' || nodesContent[i] == '\t')
                                {
                                    endCol++;
                                    continue;
                                }
                                break;
                            }
                        }
                    }

                    // For a missing node the range is empty and the break is only inserted;
                    // AddLines records the one new line.
                    maintainer.ReplaceText(startLine, startCol, endLine, endCol, Environment.NewLine);
                    this.formatter.AddLines(startLine, 1);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The index after the block comment that ends the text between two tokens, or -1 where the text
        /// holds anything but white space and comments, or does not end with a block comment.
        /// </summary>
        private static int EndOfBlockComment(string text)
        {
            int end = -1;
            for (int i = 0; i < text.Length; i++)
            {
                if (char.IsWhiteSpace(text[i]))
                {
                    continue;
                }

                // Any non-white-space character that does not start a comment makes the result -1.
                if (i + 1 >= text.Length || text[i] != '/' || (text[i + 1] != '/' && text[i + 1] != '*'))
                {
                    return -1;
                }

                bool lineComment = text[i + 1] == '/';
                int close = lineComment ? text.IndexOf('\n', i) : text.IndexOf("*/", i + 2, StringComparison.Ordinal);
                if (close < 0)
                {
                    return -1;
                }

                i = lineComment ? close : close + 1;
                end = lineComment ? -1 : close + 2;
            }

            return end;
        }

        protected internal void EnsureOnlyOneSpaceBetweenChildrenNodes(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node)
        {
            // Spaces are only collapsed when space adjustment and removal of extra space are both
            // enabled.
            if (node == Node.None || !this.CurrentSettings.General.AdjustSpaces || !this.CurrentSettings.SpacesSettings.RemoveExtraSpace)
            {
                return;
            }

            Node lastNode = Node.None;

            foreach (var child in ast.GetChildNodes(node))
            {
                // A missing synthetic child is skipped without breaking the chain, so its
                // neighbours are still compared with each other; a missing non-synthetic child
                // resets the chain.
                if (!ast.DoesTextuallyExist(child, true))
                {
                    if (!ast.IsSyntheticNode(child))
                    {
                        lastNode = Node.None;
                    }
                    continue; //if synhteticNode skip it if it has no neighbours while iterating
                }

                if (lastNode == Node.None)
                {
                    lastNode = child;
                    continue;
                }
                var lastNodeLocation = maintainer.GetEndLocation(ast, lastNode);
                var nodeLocation = maintainer.GetStartLocation(ast, child);
                // Nodes on different lines start a new pair; line breaks and indentation are not
                // touched here.
                if (lastNodeLocation.Line != nodeLocation.Line)
                {
                    lastNode = child;
                    continue; //if nodes are not on the same line, we're not interested in the whitespaces between them
                }
                // Only gaps wider than one column shrink: end 10 and start 13 (three characters)
                // becomes one space; touching nodes never gain a space.
                if (nodeLocation.Column - lastNodeLocation.Column > 1)
                {
                    if (this.OnlyWhiteSpacesBetweenNodes(ast, lastNode, child, maintainer))
                    {
                        maintainer.ReplaceText(lastNodeLocation.Line, lastNodeLocation.Column, nodeLocation.Line, nodeLocation.Column, " ");
                    }
                }

                lastNode = child;
            }
        }

        protected internal void EnsureZeroEmptyRowBetweenNodes(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node1, Node node2)
        {
            // Zero empty rows is the maintainer's upper-bound edit with a limit of 0.
            maintainer.EnsureAtMostNEmptyRowBetweenNodes(ast, node1, node2, 0, this.formatter.AddLines);
        }

        protected internal void EnsureAtLeastNEmptyRowsBetweenNodes(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node1, Node node2, int emptyRows)
        {
            int node1EndLine = maintainer.GetEndLine(ast, node1);
            int node2StartLine = maintainer.GetStartLine(ast, node2);
            // Nodes with no position in the text are skipped.
            if (node1EndLine == 0 || node2StartLine == 0)
            {
                return;
            }

            bool areNodesOnDifferentLines = node1EndLine != node2StartLine;
            // On a shared line the count starts at -1, because one line break must be added before
            // any empty row can exist.
            int actualEmptyRows = areNodesOnDifferentLines ? 0 : -1;
            if (areNodesOnDifferentLines)
            {
                // Empty lines are counted only up to the first non-empty line after node1; node2's
                // own line at the latest ends the scan.
                for (int line = node1EndLine + 1; line <= node2StartLine; line++)
                {
                    if (maintainer.IsEmptyLine(line, true))
                    {
                        actualEmptyRows++;
                        continue;
                    }

                    if (actualEmptyRows < emptyRows)
                    {
                        for (int addedEmptyRows = emptyRows - actualEmptyRows; addedEmptyRows > 0; addedEmptyRows--)
                        {
                            maintainer.ReplaceText(maintainer.GetEndLine(ast, node1), maintainer.GetEndColumn(ast, node1), maintainer.GetEndLine(ast, node1), maintainer.GetEndColumn(ast, node1), Environment.NewLine);
                            // node1EndLine was read before the edits, so each added line is
                            // recorded at the same line.
                            this.formatter.AddLines(node1EndLine, 1);
                        }

                        break;
                    }
                }

                return;
            }

            // Nodes on the same line get emptyRows + 1 line breaks: one to split the line plus one
            // per empty row, e.g. 3 for emptyRows 2.
            for (int i = 0; i <= emptyRows; i++)
            {
                maintainer.ReplaceText(maintainer.GetEndLine(ast, node1), maintainer.GetEndColumn(ast, node1), maintainer.GetEndLine(ast, node1), maintainer.GetEndColumn(ast, node1), Environment.NewLine);
                this.formatter.AddLines(node1EndLine, 1);
            }
        }

        protected bool AreNodesLinesValid(Node node1, Node node2, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            int node1EndLine = maintainer.GetEndLine(ast, node1);
            int node2StartLine = maintainer.GetStartLine(ast, node2);
            // A line of 0 on either side means a node has no position in the text.
            if (node1EndLine == 0 || node2StartLine == 0)
            {
                return false;
            }

            return true;
        }

        protected int? EmptyLinesCount(Node node1, Node node2, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            int node1EndLine = maintainer.GetEndLine(ast, node1);
            int node2StartLine = maintainer.GetStartLine(ast, node2);
            if (node1EndLine == 0 || node2StartLine == 0)
            {
                // null means a node has no position in the text and -1 means both share a line;
                // otherwise the count covers every empty line in the range, not only those before
                // the first non-empty one.
                return null;
            }

            bool areNodesOnDifferentLines = node1EndLine != node2StartLine;
            if (!areNodesOnDifferentLines)
            {
                return -1;
            }
            int actualEmptyRows = 0;
            for (int line = node1EndLine + 1; line <= node2StartLine; line++)
            {
                if (maintainer.IsEmptyLine(line, true))
                {
                    actualEmptyRows++;
                    continue;
                }
            }
            return actualEmptyRows;
        }

        protected bool? ExistsRegionLine(Node node1, Node node2, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            int node1EndLine = maintainer.GetEndLine(ast, node1);
            int node2StartLine = maintainer.GetStartLine(ast, node2);
            if (node1EndLine == 0 || node2StartLine == 0)
            {
                return null;
            }
            // With node2 on node1's line or the line right after it there is no line between them
            // to hold a region directive.
            if (node1EndLine + 1 >= node2StartLine)
            {
                return false;
            }

            // The scan also reads node2's own start line.
            for (int line = node1EndLine + 1; line <= node2StartLine; line++)
            {
                if (IsRegionLine(maintainer.GetLineContent(line)))
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsRegionLine(string content)
        {
            // After trimming, any line that starts with "#" and contains "region" anywhere
            // matches, so both opening and closing region directives count.
            content = content.Trim();
            if (content.StartsWith("#") && content.Contains("region"))
            {
                return true;
            }
            return false;
        }

        protected internal void WrapLineAt(FormatModificationsMaintainer maintainer, Location location)
        {
            maintainer.InsertText(location, Environment.NewLine);
            // The inserted break is recorded as one added line at the location's line.
            this.formatter.AddLines(location.Line, 1);
        }

        /// <summary>
        /// Tries to unwrap line from <paramref name="line"/> to line <paramref name="destinationLine"/>
        /// </summary>
        /// <param name="maintainer">Maintainer</param>
        /// <param name="line">Line which should be unwrapped and copied to line <paramref name="destinationLine"/></param>
        /// <param name="destinationLine">Line to where content of line <paramref name="line"/> should be copied</param>
        /// <param name="insertSpaceAfterUnWrap">True if we should also insert a whitespace when we unwrap the line</param>
        protected internal void TryUnWrapLine(FormatModificationsMaintainer maintainer, int line, int destinationLine, bool insertSpaceAfterUnWrap)
        {
            // Only a later line can be moved up; an equal or earlier destination is ignored.
            if (destinationLine >= line)
            {
                return;
            }

            if (!this.CanUnWrapToLine(maintainer, destinationLine, line))
            {
                return;
            }

            // The removed range runs from just past the destination's last non-blank character to
            // the first non-blank column of the moved line, so trailing blanks, any blank lines in
            // between and the moved line's indentation all go.
            string contentOfLineToRemove = maintainer.GetLineContent(line);
            int startColumnOfLineToRemove = this.GetLineStartColumn(contentOfLineToRemove);

            string contentOfDestinationLine = maintainer.GetLineContent(destinationLine);
            int endColumnOfDestinationLine = this.GetLineEndColumn(contentOfDestinationLine);

            Location destinationLocationFrom = new Location
            {
                Line = destinationLine,
                Column = endColumnOfDestinationLine
            };

            Location destinationLocationTo = new Location
            {
                Line = line,
                Column = startColumnOfLineToRemove
            };

            maintainer.RemoveText(destinationLocationFrom, destinationLocationTo);

            if (insertSpaceAfterUnWrap)
            {
                // The optional space is inserted at the join point, i.e. where the destination
                // text now ends.
                maintainer.InsertText(destinationLocationFrom, " ");
            }

            int linesToRemove = destinationLine - line;
            this.formatter.AddLines(destinationLine, linesToRemove);
        }

        private int GetLineStartColumn(string lineContent)
        {
            int index = 0;
            // Example: "    x" gives 5; a line of three spaces gives 4, one past its end.
            int startIndex = 1; // columns start from 1 not from 0
            while (index < lineContent.Length && (lineContent[index] == ' ' || lineContent[index] == '\t'))
            {
                index++;
                startIndex++;
            }
            return startIndex;
        }

        private int GetLineEndColumn(string lineContent)
        {
            // Returns the 1-based column just past the last non-blank character: "foo;  \r\n"
            // gives 5, and an empty or blank line gives 1.
            string trimmedContent = lineContent.TrimEnd(new char[] { ' ', '\t', '\n', '\r' });
            int endIndex = trimmedContent.Length > 0 ? trimmedContent.Length + 1 : 1;
            return endIndex;
        }

        private bool CanUnWrapToLine(FormatModificationsMaintainer maintainer, int destinationLine, int line)
        {
            string trimmedStartContentOfDestinationLine = maintainer.GetLineContent(destinationLine).TrimStart();
            // A destination with a line comment or a "#" directive is refused, since appended text
            // would become part of the comment or directive.
            if (this.DoesALineOfCodeContainsAnInlineComment(trimmedStartContentOfDestinationLine) || trimmedStartContentOfDestinationLine.StartsWith("#"))
            {
                return false;
            }

            string trimmedStartContentOfLineToRemove = maintainer.GetLineContent(line).TrimStart();
            // A moved line that starts with a line comment or a "#" directive is refused as well.
            if (trimmedStartContentOfLineToRemove.StartsWith("//") || trimmedStartContentOfLineToRemove.StartsWith("#"))
            {
                return false;
            }

            // Every line between must be empty or only spaces and tabs; any other character there
            // refuses the unwrap.
            for (int currentLine = destinationLine + 1; currentLine < line; currentLine++)
            {
                string content = maintainer.GetLineContent(currentLine);
                if (content.Any(c => c != ' ' && c != '\t'))
                {
                    return false;
                }
            }

            return true;
        }

        private bool DoesALineOfCodeContainsAnInlineComment(string lineOfCode)
        {
            // Each double quote toggles the in-string flag, and only "//" outside quotes counts,
            // so a line such as s = "a//b"; returns false.
            bool isWrappedInStringLiterals = false;
            var previousChar = '\0';
            foreach (var character in lineOfCode)
            {
                if (character == '"')
                {
                    isWrappedInStringLiterals = !isWrappedInStringLiterals;
                }
                else if (character == '/' && previousChar == '/' && !isWrappedInStringLiterals)
                {
                    return true;
                }

                previousChar = character;
            }

            return false;
        }
    }
}
