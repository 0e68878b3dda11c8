using System.Collections.Generic;
using System.Linq;

namespace Telerik.JustCode.Formatter.Common
{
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

        /// <summary>
        /// Only a block without a parent counts as the root, and only the root accepts
        /// SetRootEndLine.
        /// </summary>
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

        /// <summary>
        /// Adds this block's delta to the deltas of all its ancestors. For example, a delta of 4
        /// inside a parent with 2 inside a root with 0 gives 6.
        /// </summary>
        public int CalculateIndentation()
        {
            int indentation = this.Indentation;
            for (IndentationBlock parent = this.Parent; parent != null; parent = parent.Parent)
            {
                indentation += parent.Indentation;
            }

            return indentation;
        }

        /// <summary>
        /// Descends into the first child, in start order, that contains the whole range. It returns
        /// the first block met whose start line equals start, or else the deepest block that
        /// contains the range. If no child matches, it returns the block it was called on, even
        /// when that block does not contain the range.
        /// </summary>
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

        public void AddLineToBlockAndChildren(int newLinePosition)
        {
            if (this.AddLine(newLinePosition))
            {
                foreach (IndentationBlock block in this.Children)
                {
                    block.AddLineToBlockAndChildren(newLinePosition);
                }
            }
        }

        public void RemoveLineFromBlockAndChildren(int newLinePosition)
        {
            if (this.RemoveLine(newLinePosition))
            {
                foreach (IndentationBlock block in this.Children)
                {
                    block.RemoveLineFromBlockAndChildren(newLinePosition);
                }
            }
        }

        /// <summary>
        /// If the located block starts exactly at start, its delta is overwritten, and its end too
        /// when updateEndLine is set. Otherwise a new child is added under the deepest containing
        /// block. The new child's end is not compared with the parent's end.
        /// </summary>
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

        /// <summary>
        /// Unlike Update, this reuses an existing block only when both its start and end match. A
        /// block with the same start but a different end gets a new child instead.
        /// </summary>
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

        /// <summary>
        /// Each block adds its delta to every line it covers, then recurses, so nested lines build
        /// up the deltas of all their enclosing blocks. The caller must pass an array with at least
        /// as many slots as the root's real end line.
        /// </summary>
        public void CalculateIndentations(int[] indentations)
        {
            this.AddCurrentIndentation(indentations);

            foreach (IndentationBlock child in this.Children)
            {
                child.CalculateIndentations(indentations);
            }
        }

        /// <summary>
        /// Starts from this block's own delta without checking that the line lies inside it, so it
        /// is meant to be called on the root. The sum then follows every child that contains the
        /// line, recursively.
        /// </summary>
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

        /// <summary>
        /// Orders by start line only. List.Sort is not stable, so children that share a start line
        /// can end up in any order.
        /// </summary>
        private int BlockComparison(IndentationBlock x, IndentationBlock y)
        {
            return x.StartLine.CompareTo(y.StartLine);
        }

        private void AddCurrentIndentation(int[] indentations)
        {
            int realEndLine = this.CalculateRealEndLine();
            for (int i = this.StartLine; i <= realEndLine; i++)
            {
                indentations[i - 1] += this.Indentation;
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
        /// Returning false tells the caller to skip the children, which lie inside this block and
        /// so also end before the new line. For example, a block covering 5–8 becomes 5–9 for an
        /// insert at 6 and 6–9 for an insert at 3, and stays the same for an insert at 9.
        /// </summary>
        private bool AddLine(int newLinePosition)
        {
            if (this.IsBefore(newLinePosition))
            {
                return false;
            }

            if (this.Contains(newLinePosition))
            {
                ++this.EndLine;
            }
            else if (this.IsAfter(newLinePosition))
            {
                ++this.StartLine;
                ++this.EndLine;
            }

            return true;
        }

        private bool RemoveLine(int line)
        {
            if (this.IsBefore(line))
            {
                return false;
            }

            if (this.Contains(line))
            {
                --this.EndLine;
            }
            else if (this.IsAfter(line))
            {
                --this.StartLine;
                --this.EndLine;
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

        /// <summary>
        /// The list is sorted again after each insert, because FindIndentationBlock relies on start
        /// order and CalculateRealEndLine takes the last child.
        /// </summary>
        private void AddChildBlock(int start, int end, int indentation)
        {
            var child = new IndentationBlock(start, end, indentation, this);
            this.Children.Add(child);
            this.Children.Sort(this.BlockComparison);
        }
    }
}
