using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Formatter.Common.Indentation;
using Telerik.JustCode.Utils;

namespace Telerik.JustCode.Formatter.Common
{
    public class IndentationMaintainer
    {
        /// <summary>
        /// Works like the top-level block tree, with two differences: inserts and removals shift by
        /// a line count, and CalculateIndentations writes line n into slot n, clamped to the
        /// array's length.
        /// </summary>
        internal class IndentationBlock
        {
            public IndentationBlock(int start, int end, int indentation, IndentationBlock parent)
            {
                this.Parent = parent;
                this.StartLine = start;
                this.EndLine = end;
                this.Indentation = indentation;
                this.Children = new List<IndentationBlock>();
            }

            public static IndentationBlock CreateRoot(int endline)
            {
                return new IndentationBlock(1, endline, 0, null);
            }

            public IndentationBlock Parent { get; private set; }

            public int StartLine { get; private set; }

            public int EndLine { get; private set; }

            public int Indentation { get; private set; }

            public List<IndentationBlock> Children { get; set; }

            public void SetRootEndLine(int endLine)
            {
                if (this.Parent == null)
                {
                    this.EndLine = endLine;
                }
            }

            public int CalculateIndentation()
            {
                int indentation = this.Indentation;
                for (IndentationBlock parent = this.Parent; parent != null; parent = parent.Parent)
                {
                    indentation += parent.Indentation;
                }

                return indentation;
            }

            public IndentationBlock FindIndentationBlock(int start, int end)
            {
                if (this.StartLine == start)
                {
                    return this;
                }

                foreach (IndentationBlock block in this.Children)
                {
                    if (block.Contains(start, end))
                    {
                        return block.FindIndentationBlock(start, end);
                    }
                }

                return this;
            }

            public IndentationBlock FindIndentationBlock(int line)
            {
                return this.FindIndentationBlock(line, line);
            }

            /// <summary>
            /// Grows or shifts this block and its children by count lines. For example, with a
            /// block covering 5–8, inserting 3 lines at 6 gives 5–11, and inserting them at 2 gives
            /// 8–11.
            /// </summary>
            public void AddLineToBlockAndChildren(int newLinePosition, int count)
            {
                if (this.AddLine(newLinePosition, count))
                {
                    foreach (IndentationBlock block in this.Children)
                    {
                        block.AddLineToBlockAndChildren(newLinePosition, count);
                    }
                }
            }

            /// <summary>
            /// Shrinks or shifts this block and its children by count lines. For example, with a
            /// block covering 5–8, removing 2 lines at 6 gives 5–6, and removing them at 3 gives
            /// 3–6.
            /// </summary>
            public void RemoveLineFromBlockAndChildren(int newLinePosition, int count)
            {
                if (this.RemoveLine(newLinePosition, count))
                {
                    foreach (IndentationBlock block in this.Children)
                    {
                        block.RemoveLineFromBlockAndChildren(newLinePosition, count);
                    }
                }
            }

            public void Update(int start, int end, int indentation, bool updateEndLine)
            {
                IndentationBlock block = this.FindIndentationBlock(start);
                if (block.StartLine == start)
                {
                    if (updateEndLine)
                    {
                        block.EndLine = end;
                    }

                    block.Indentation = indentation;
                }
                else
                {
                    block.AddChildBlock(start, end, indentation);
                }
            }

            public void IndentBlock(int start, int end, int indentation)
            {
                IndentationBlock block = this.FindIndentationBlock(start);
                if (block.StartLine == start && block.EndLine == end)
                {
                    block.Indentation = indentation;
                }
                else
                {
                    block.AddChildBlock(start, end, indentation);
                }
            }

            public void CalculateIndentations(int[] indentations)
            {
                this.AddCurrentIndentation(indentations);

                foreach (IndentationBlock child in this.Children)
                {
                    child.CalculateIndentations(indentations);
                }
            }

            public int CalculateIndentation(int line)
            {
                int indentation = this.Indentation;

                foreach (IndentationBlock child in this.Children)
                {
                    if (child.Contains(line))
                    {
                        indentation += child.CalculateIndentation(line);
                    }
                }

                return indentation;
            }

            private int BlockComparison(IndentationBlock x, IndentationBlock y)
            {
                return x.StartLine.CompareTo(y.StartLine);
            }

            private void AddCurrentIndentation(int[] indentations)
            {
                int realEndLine = this.CalculateRealEndLine();
                if (realEndLine >= indentations.Length)
                {
                    realEndLine = indentations.Length - 1;
                }

                for (int i = this.StartLine; i <= realEndLine; i++)
                {
                     indentations[i] += this.Indentation;
                }
            }

            private int CalculateRealEndLine()
            {
                if (this.Parent == null)
                {
                    return this.Children.Count > 0 ? this.Children.Last().EndLine + 1 : this.EndLine;
                }

                return this.EndLine;
            }

            private bool Contains(int start, int end)
            {
                if (this.StartLine <= start && end <= this.EndLine)
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Returning false means the block ends before the insert point, so its children are
            /// left untouched.
            /// </summary>
            private bool AddLine(int newLinePosition, int count)
            {
                if (this.IsBefore(newLinePosition))
                {
                    return false;
                }

                if (this.Contains(newLinePosition))
                {
                    this.EndLine += count;
                }
                else if (this.IsAfter(newLinePosition))
                {
                    this.StartLine += count;
                    this.EndLine += count;
                }

                return true;
            }

            /// <summary>
            /// Only the end moves when the removal point is inside the block. Removing more lines
            /// than remain after that point can leave the end before the start.
            /// </summary>
            private bool RemoveLine(int line, int count)
            {
                if (this.IsBefore(line))
                {
                    return false;
                }

                if (this.Contains(line))
                {
                    this.EndLine -= count;
                }
                else if (this.IsAfter(line))
                {
                    this.StartLine -= count;
                    this.EndLine -= count;
                }

                return true;
            }

            private bool Contains(int line)
            {
                return this.Contains(line, line);
            }

            private bool IsBefore(int line)
            {
                return this.EndLine < line;
            }

            private bool IsAfter(int line)
            {
                return this.StartLine > line;
            }

            private void AddChildBlock(int start, int end, int indentation)
            {
                var child = new IndentationBlock(start, end, indentation, this);
                this.Children.Add(child);
                this.Children.Sort(this.BlockComparison);
            }
        }

        private readonly IndentationBlock root;
        /// <summary>
        /// Each entry is its own root with no children and is kept outside the tree.
        /// FindIndentationBlock therefore never sees these entries, and they only add their delta
        /// on top.
        /// </summary>
        private readonly List<IndentationBlock> changedBlocks = new List<IndentationBlock>();
        /// <summary>
        /// Holds line numbers without duplicates, because AddNonIndentableLines checks before
        /// adding. Every lookup scans the whole list.
        /// </summary>
        private readonly List<int> nonIndentableLines = new List<int>();

        public IEnumerable<int> NonIndentableLines
        {
            get
            {
                return this.nonIndentableLines;
            }
        }

        public IndentationMaintainer(int endline)
        {
            this.root = IndentationBlock.CreateRoot(endline);
        }

        public void AddNewLine(int newlinePosition)
        {
            this.AddNewLines(newlinePosition, 1);
        }

        public void AddNewLines(int newlinePosition, int count)
        {
            this.root.AddLineToBlockAndChildren(newlinePosition, count);

            this.changedBlocks.ForEach(b => b.AddLineToBlockAndChildren(newlinePosition, count));
            this.UpdateNonIndentableLines(newlinePosition, count);
        }

        public void RemoveLine(int lineToRemove)
        {
            this.RemoveLines(lineToRemove, 1);
        }

        public void RemoveLines(int lineToRemove, int count)
        {
            this.root.RemoveLineFromBlockAndChildren(lineToRemove, count);
            this.changedBlocks.ForEach(b => b.RemoveLineFromBlockAndChildren(lineToRemove, count));
            // The list always shifts by a negative amount, whatever the sign of count. The blocks,
            // however, get count exactly as passed.
            this.UpdateNonIndentableLines(lineToRemove, count < 0 ? count : -count);
        }

        private void UpdateNonIndentableLines(int linePosition, int count)
        {
            for (int i = 0; i < this.nonIndentableLines.Count; i++)
            {
                if (this.nonIndentableLines[i] > linePosition)
                {
                    this.nonIndentableLines[i] += count;
                }
            }
        }

        /// <summary>
        /// Marks line through line + count - 1. A count of zero or less marks nothing.
        /// </summary>
        public void AddNonIndentableLines(int line, int count)
        {
            for (int i = line; i < line + count; i++)
            {
                if (!this.nonIndentableLines.Contains(i))
                {
                    this.nonIndentableLines.Add(i);
                }
            }
        }

        public bool IsLineIndentable(int line)
        {
            return !this.nonIndentableLines.Contains(line);
        }

        /// <summary>
        /// Adds the tree's sum for the line to the summed deltas of the changed blocks that cover
        /// it. For example, a child delta of 4 under a root of 0, plus changed blocks of +2 and -1,
        /// gives 5.
        /// </summary>
        public int GetIndentationForLineFixed(int line)
        {
            int originalIndentation = this.root.CalculateIndentation(line);
            int changedIndentation = this.GetChangedIndentationForLine(line);

            return originalIndentation + changedIndentation;
        }

        private int GetChangedIndentationForLine(int line)
        {
            int indentation = this.changedBlocks.Where(b => b.StartLine <= line && b.EndLine >= line).Sum(b => b.Indentation);
            return indentation;
        }

        /// <summary>
        /// A size of zero records nothing. Any other size is stored as a new flat block, so
        /// increases over the same range stack up rather than replace each other.
        /// </summary>
        public void IncreaseIndentation(int startLine, int endLine, int indentationSize)
        {
            Argument.Assert(indentationSize >= 0, "indentation size for decrease should be positive");

            if (indentationSize == 0)
            {
                return;
            }

            var block = new IndentationBlock(startLine, endLine, indentationSize, null);
            this.changedBlocks.Add(block);
        }

        public void DecreaseIndentation(int startLine, int endLine, int indentationSize)
        {
            Argument.Assert(indentationSize >= 0, "indentation size for decrease should be positive");

            if (indentationSize == 0)
            {
                return;
            }

            // The delta is stored negated, so the sums elsewhere need no special case for
            // decreases.
            var block = new IndentationBlock(startLine, endLine, -indentationSize, null);
            this.changedBlocks.Add(block);
        }

        /// <summary>
        /// Chooses by sign and hands the absolute size on. For example, -3 becomes
        /// DecreaseIndentation(…, 3), which stores a delta of -3. A zero size or a start after the
        /// end records nothing.
        /// </summary>
        public void UpdateIndentation(int startLine, int endLine, int indentationSize)
        {
            if (startLine > endLine)
            {
                return;
            }

            if (indentationSize > 0)
            {
                this.IncreaseIndentation(startLine, endLine, indentationSize);
            }
            else if (indentationSize < 0)
            {
                this.DecreaseIndentation(startLine, endLine, -indentationSize);
            }
        }

        public int[] ConvertIndentationBlocksToLineIndentations(int maxLinesCount)
        {
            var indentations = new int[maxLinesCount + 1];

            // Setting the root's end here, before summing, makes the tree cover every requested
            // line. This permanently changes the root's stored end line.
            this.root.SetRootEndLine(maxLinesCount);
            this.root.CalculateIndentations(indentations);

            if (this.changedBlocks.Any())
            {
                foreach (IndentationBlock block in this.changedBlocks)
                {
                    if (block.Indentation != 0)
                    {
                        // Each changed block's delta is added over its range, clipped at the
                        // array's end, on top of the tree's sums.
                        for (int i = block.StartLine; i <= block.EndLine; i++)
                        {
                            if (i == 0)
                            {
                                continue;
                            }

                            if (i >= indentations.Length)
                            {
                                break;
                            }

                            indentations[i] += block.Indentation;
                        }
                    }
                }
            }

            return indentations;
        }
    }
}
