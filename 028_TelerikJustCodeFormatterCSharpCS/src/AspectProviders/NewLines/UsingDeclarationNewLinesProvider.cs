/*
 * Sets the blank lines after a using directive from the using-directive setting, and never spaces
 * the node on the same line. AreSimilarElements treats plain and aliased using directives as one
 * kind. The min and max bounds pick the similar or different pair of the setting by
 * isNextConstructSimilar.
 */
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.NewLines
{
    internal class UsingDeclarationNewLinesProvider :
        NewLinesProvider<CSharpCodeStyleSettings>
    {
        /// <summary>
        /// Plain and aliased directives count as the same kind, so `using System;` followed by
        /// `using IO = System.IO;` is similar. Node.None on either side, or any other tag, gives
        /// false.
        /// </summary>
        public override bool AreSimilarElements(Node node, Node otherNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (node == Node.None || otherNode == Node.None)
            {
                return false;
            }

            int thisTag = operationContext.Ast.GetSyntaxTag(node);
            int otherTag = operationContext.Ast.GetSyntaxTag(otherNode);

            return (thisTag == (int)CSSyntaxTag.AliasedUsingDirective || thisTag == (int)CSSyntaxTag.UsingDirective) &&
                   (otherTag == (int)CSSyntaxTag.AliasedUsingDirective || otherTag == (int)CSSyntaxTag.UsingDirective);
        }

        public override int? GetMinimumRequiredLinesAfter(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, bool isNextConstructSimilar)
        {
            // A similar next construct selects the similar pair of the using-directive setting,
            // otherwise the different pair. The maximum below mirrors this, so both bounds come
            // from one pair.
            if (isNextConstructSimilar)
            {
                return operationContext.Settings.BlankLines.BlankLinesAfterUsingDirective.Value.BlankLinesAfterIfNextConstructIsSimilar.MinBlankLinesAfter;
            }

            return operationContext.Settings.BlankLines.BlankLinesAfterUsingDirective.Value.BlankLinesAfterIfNextConstructIsDifferent.MinBlankLinesAfter;
        }

        public override int? GetMaximumRequiredLinesAfter(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, bool isNextConstructSimilar)
        {
            if (isNextConstructSimilar)
            {
                return operationContext.Settings.BlankLines.BlankLinesAfterUsingDirective.Value.BlankLinesAfterIfNextConstructIsSimilar.MaxBlankLinesAfter;
            }

            return operationContext.Settings.BlankLines.BlankLinesAfterUsingDirective.Value.BlankLinesAfterIfNextConstructIsDifferent.MaxBlankLinesAfter;
        }

        public override bool ShouldSpaceNodeOnSameLine(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return false;
        }
    }
}
