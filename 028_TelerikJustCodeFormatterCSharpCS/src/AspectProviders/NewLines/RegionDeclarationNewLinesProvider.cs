/*
 * Gives the minimum and maximum blank lines before and after region start and end directives,
 * choosing by syntax tag and returning null for any other node. Before an end directive and after
 * a start directive the plain settings apply. Before a start directive and after an end directive
 * two adjustments come first. The range drops to zero when the matching "no empty line" brace
 * setting is on and a brace touches the directive. Otherwise, when another region is adjacent with
 * only whitespace between, the before-region and after-endregion settings are merged. Region
 * neighbours are found through the directive's parent, and the text between them is read through
 * the modifications maintainer.
 */
using System;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CodeStyleSettings.General;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.NewLines
{
    internal class RegionDeclarationNewLinesProvider : NewLinesProvider<CSharpCodeStyleSettings>
    {
        /// <summary>
        /// Dispatches on the directive tag. Only the start directive needs context-dependent
        /// handling before it; the end directive reads its setting directly.
        /// </summary>
        public override int? GetMinimumRequiredLinesBefore(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            switch (operationContext.Ast.GetSyntaxTag(node))
            {
                case CSLMConstants.SyntaxTags.RegionDirective:
                    return this.GetMinRequiredLinesBeforeStartRegion(node, operationContext);
                case CSLMConstants.SyntaxTags.EndRegionDirective:
                    return operationContext.Settings.BlankLines.BlankLinesBeforeEndregionDirective.Value.MinBlankLinesAfter;
            }

            return null;
        }

        public override int? GetMaximumRequiredLinesBefore(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            switch (operationContext.Ast.GetSyntaxTag(node))
            {
                case CSLMConstants.SyntaxTags.RegionDirective:
                    return this.GetMaxRequiredLinesBeforeStartRegion(node, operationContext);
                case CSLMConstants.SyntaxTags.EndRegionDirective:
                    return operationContext.Settings.BlankLines.BlankLinesBeforeEndregionDirective.Value.MaxBlankLinesAfter;
            }

            return null;
        }

        /// <summary>
        /// Mirrors the "before" methods: here the end directive is the context-dependent case and
        /// the start directive reads its setting directly.
        /// </summary>
        public override int? GetMinimumRequiredLinesAfter(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, bool isNextConstructSimilar)
        {
            switch (operationContext.Ast.GetSyntaxTag(node))
            {
                case CSLMConstants.SyntaxTags.RegionDirective:
                    return operationContext.Settings.BlankLines.BlankLinesAfterRegionDirective.Value.MinBlankLinesAfter;
                case CSLMConstants.SyntaxTags.EndRegionDirective:
                    return this.GetMinRequiredLinesAfterEndRegion(node, operationContext);
            }

            return null;
        }

        public override int? GetMaximumRequiredLinesAfter(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, bool isNextConstructSimilar)
        {
            switch (operationContext.Ast.GetSyntaxTag(node))
            {
                case CSLMConstants.SyntaxTags.RegionDirective:
                    return operationContext.Settings.BlankLines.BlankLinesAfterRegionDirective.Value.MaxBlankLinesAfter;
                case CSLMConstants.SyntaxTags.EndRegionDirective:
                    return this.GetMaxRequiredLinesAfterEndRegion(node, operationContext);
            }

            return null;
        }

        public override bool ShouldSpaceNodeOnSameLine(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return false;
        }

        /// <summary>
        /// The brace check comes first, so a directive right after "{" gets zero lines even when a
        /// region also precedes it.
        /// </summary>
        private int GetMinRequiredLinesBeforeStartRegion(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (operationContext.Settings.BlankLines.OpeningBraceNoEmptyLine && this.IsThereAnOpenBraceBeforeNode(node, operationContext))
            {
                return 0;
            }

            if (this.IsThereARegionBeforeOrAfterNode(true, node, operationContext))
            {
                // Two regions back to back fall under both the after-endregion and before-region
                // settings. Taking the smaller minimum satisfies either one: minimums of 1 and 2
                // give 1.
                return System.Math.Min(operationContext.Settings.BlankLines.BlankLinesBeforeRegionDirective.Value.MinBlankLinesAfter, operationContext.Settings.BlankLines.BlankLinesAfterEndregionDirective.Value.MinBlankLinesAfter);
            }

            return operationContext.Settings.BlankLines.BlankLinesBeforeRegionDirective.Value.MinBlankLinesAfter;
        }

        /// <summary>
        /// Uses the same order of checks as the minimum, so both ends of the range fall to zero in
        /// the brace case.
        /// </summary>
        private int GetMaxRequiredLinesBeforeStartRegion(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (operationContext.Settings.BlankLines.OpeningBraceNoEmptyLine && this.IsThereAnOpenBraceBeforeNode(node, operationContext))
            {
                return 0;
            }

            if (this.IsThereARegionBeforeOrAfterNode(true, node, operationContext))
            {
                // The larger maximum is taken so the merged range stays as wide as either setting:
                // maximums of 2 and 3 give 3.
                return System.Math.Max(operationContext.Settings.BlankLines.BlankLinesBeforeRegionDirective.Value.MaxBlankLinesAfter, operationContext.Settings.BlankLines.BlankLinesAfterEndregionDirective.Value.MaxBlankLinesAfter);
            }

            return operationContext.Settings.BlankLines.BlankLinesBeforeRegionDirective.Value.MaxBlankLinesAfter;
        }

        /// <summary>
        /// Mirror of the start-region rule for the space after an end directive: a following "}"
        /// takes precedence, then an adjacent region, then the plain after-endregion setting.
        /// </summary>
        private int GetMinRequiredLinesAfterEndRegion(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (operationContext.Settings.BlankLines.ClosingBraceNoEmptyLine && this.IsThereACloseBraceAfterNode(node, operationContext))
            {
                return 0;
            }

            if (this.IsThereARegionBeforeOrAfterNode(false, node, operationContext))
            {
                return System.Math.Min(operationContext.Settings.BlankLines.BlankLinesBeforeRegionDirective.Value.MinBlankLinesAfter, operationContext.Settings.BlankLines.BlankLinesAfterEndregionDirective.Value.MinBlankLinesAfter);
            }

            return operationContext.Settings.BlankLines.BlankLinesAfterEndregionDirective.Value.MinBlankLinesAfter;
        }

        /// <summary>
        /// Uses the same order of checks as GetMinRequiredLinesAfterEndRegion, so min and max
        /// always agree on which case applies.
        /// </summary>
        private int GetMaxRequiredLinesAfterEndRegion(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (operationContext.Settings.BlankLines.ClosingBraceNoEmptyLine && this.IsThereACloseBraceAfterNode(node, operationContext))
            {
                return 0;
            }

            if (this.IsThereARegionBeforeOrAfterNode(false, node, operationContext))
            {
                return System.Math.Max(operationContext.Settings.BlankLines.BlankLinesBeforeRegionDirective.Value.MaxBlankLinesAfter, operationContext.Settings.BlankLines.BlankLinesAfterEndregionDirective.Value.MaxBlankLinesAfter);
            }

            return operationContext.Settings.BlankLines.BlankLinesAfterEndregionDirective.Value.MaxBlankLinesAfter;
        }

        /// <summary>
        /// The directive's parent is treated as the enclosing region, and its left sister (true) or
        /// right sister (false) is checked for a Region tag. The result is true only when the text
        /// between that region and this directive is empty or all whitespace.
        /// </summary>
        private bool IsThereARegionBeforeOrAfterNode(bool beforeCurentRegion, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            Node parent = operationContext.Ast.GetParentNode(node);
            if (parent != Node.None)
            {
                // Despite its name, "left" holds the right sister when beforeCurentRegion is
                // false.
                Node left = beforeCurentRegion ? operationContext.Ast.GetLeftSisterNode(parent) : operationContext.Ast.GetRightSisterNode(parent);

                if (left != Node.None && operationContext.Ast.GetSyntaxTag(left) == CSLMConstants.SyntaxTags.Region)
                {
                    Location before;
                    Location after;

                    // current region is after 
                    if (beforeCurentRegion)
                    {
                        // The two branches order the locations so that "before" always comes
                        // earlier in the text than "after". The other region's end and this
                        // directive's start are used in one case, this directive's end and the
                        // other region's start in the other.
                        before = operationContext.ModificationsMaintainer.GetEndLocation(operationContext.Ast, left);
                        after = operationContext.ModificationsMaintainer.GetStartLocation(operationContext.Ast, node);
                    }
                    else
                    {
                        before = operationContext.ModificationsMaintainer.GetEndLocation(operationContext.Ast, node);
                        after = operationContext.ModificationsMaintainer.GetStartLocation(operationContext.Ast, left);
                    }

                    string content = operationContext.ModificationsMaintainer.GetContent(before.Line, before.Column, after.Line, after.Column);

                    // Trim removes spaces and line breaks, so any number of blank lines between
                    // the regions still counts as adjacent; a comment or code does not.
                    return String.IsNullOrEmpty(content.Trim());
                }
            }

            return false;
        }

        /// <summary>
        /// Reads the one character just before the empty span that precedes the node and compares
        /// it with "{". A span starting at column 1 has no character before it on that line, so the
        /// result is false. If the span starts at column 5, the character at column 4 is tested.
        /// </summary>
        private bool IsThereAnOpenBraceBeforeNode(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            CodeSpan emptyCodeSpaceBefore = NewLinesHelper<CSharpCodeStyleSettings>.InferEmptySpaceBeforeAfterNode(node, operationContext, searchBefore: true);
            if (emptyCodeSpaceBefore != CodeSpan.None && emptyCodeSpaceBefore.StartColumn != 1)
            {
                string textBeforeEmptySpace = operationContext.ModificationsMaintainer.GetContent(emptyCodeSpaceBefore.StartLine, emptyCodeSpaceBefore.StartColumn - 1, emptyCodeSpaceBefore.StartLine, emptyCodeSpaceBefore.StartColumn);

                return textBeforeEmptySpace == "{";
            }

            return false;
        }

        private bool IsThereACloseBraceAfterNode(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Reads the one character just after the empty span that follows the node, from
            // EndColumn to EndColumn + 1, and compares it with "}".
            CodeSpan emptyCodeSpaceAfter = NewLinesHelper<CSharpCodeStyleSettings>.InferEmptySpaceBeforeAfterNode(node, operationContext, searchBefore: false);
            if (emptyCodeSpaceAfter != CodeSpan.None)
            {
                string textAfterEmptySpace = operationContext.ModificationsMaintainer.GetContent(emptyCodeSpaceAfter.EndLine, emptyCodeSpaceAfter.EndColumn, emptyCodeSpaceAfter.EndLine, emptyCodeSpaceAfter.EndColumn + 1);

                return textAfterEmptySpace == "}";
            }

            return false;
        }
    }
}
