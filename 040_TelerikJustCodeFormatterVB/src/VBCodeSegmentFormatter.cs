/*
 * Holds the base behavior shared by the VB segment formatters. It exposes the owning formatter's
 * indentation size and settings, and provides empty Format, Learn, Space and NewLine hooks for
 * subclasses to override. It also has helpers that check whether two nodes have usable line
 * numbers and whether a region directive line lies between them.
 */
using System;
using System.Collections.Generic;

using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CodeStyleSettings.VB;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;

namespace Telerik.JustCode.Formatter.VB
{
    internal abstract partial class VBCodeSegmentFormatter
    {
        /// <summary>
        /// The owning formatter; IndentationSize and CurrentSettings read through it on each
        /// access, so they follow any change to it.
        /// </summary>
        protected readonly VBCodeFormatter formatter;

        protected internal VBCodeSegmentFormatter(Model model, VBCodeFormatter formatter)
        {
            this.formatter = formatter;
        }

        protected internal int IndentationSize
        {
            get
            {
                return this.formatter.IndentationSize;
            }
        }

        public VBCodeStyleSettings CurrentSettings
        {
            get
            {
                return this.formatter.CurrentSettings;
            }
        }

        /// <summary>
        /// The default hooks do nothing, so a subclass changes only the steps it overrides.
        /// </summary>
        public virtual void Format(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node)
        {
        }

        public virtual void Learn(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<LearnableBoolCodeStyleOption, bool> learnAction, Dictionary<int, int> lineIndentations)
        {
        }

        public virtual void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
        }

        public virtual void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
        }

        /// <summary>
        /// Treats a line number of 0 as unusable: returns false if node1's end line or node2's
        /// start line is 0.
        /// </summary>
        protected bool AreNodesLinesValid(Node node1, Node node2, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            int node1EndLine = maintainer.GetEndLine(ast, node1);
            int node2StartLine = maintainer.GetStartLine(ast, node2);

            if (node1EndLine == 0 || node2StartLine == 0)
            {
                return false;
            }

            return true;
        }

        protected bool? ExistsRegionLine(Node node1, Node node2, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            int node1EndLine = maintainer.GetEndLine(ast, node1);
            int node2StartLine = maintainer.GetStartLine(ast, node2);

            if (node1EndLine == 0 || node2StartLine == 0)
            {
                return null;
            }

            if (node1EndLine + 1 >= node2StartLine)
            {
                return false;
            }

            // The range includes node2's start line itself.
            for (int i = node1EndLine + 1; i <= node2StartLine; i++)
            {
                if (this.IsRegionLine(maintainer.GetLineContent(i)))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A line counts if, once trimmed, it starts with "#" and contains "region" anywhere, in
        /// any case, so "#End Region" matches as well.
        /// </summary>
        private bool IsRegionLine(string content)
        {
            content = content.Trim();
            if (content.StartsWith("#") && content.IndexOf("region", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return true;
            }

            return false;
        }
    }
}
