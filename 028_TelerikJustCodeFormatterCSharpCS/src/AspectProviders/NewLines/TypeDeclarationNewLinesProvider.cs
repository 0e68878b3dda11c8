/*
 * Sets the blank lines after a type or namespace declaration. Both bounds first look past right
 * siblings that do not exist in the text to find the next real one. If none is found they return
 * null. If the no-empty-line-before-closing-brace option is on and that sibling is a type closing
 * brace, they return 0. Otherwise they read the type-and-namespace setting, picking the similar or
 * different pair by isNextConstructSimilar.
 */
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.NewLines
{
    internal class TypeDeclarationNewLinesProvider :
        NewLinesProvider<CSharpCodeStyleSettings>
    {
        public override int? GetMinimumRequiredLinesAfter(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, bool isNextConstructSimilar)
        {
            // A node with no textually present sibling after it gets null, not 0.
            if (this.GetNonSyntheticRightSister(node, operationContext) == Node.None)
            {
                return null;
            }

            // Example: for a nested type followed directly by its container's closing brace, with
            // ClosingBraceNoEmptyLine on, both bounds are 0, whatever the type-and-namespace
            // setting says.
            if (operationContext.Settings.BlankLines.ClosingBraceNoEmptyLine && this.IsRightSisterClosingBrace(node, operationContext))
            {
                return 0;
            }

            if (isNextConstructSimilar)
            {
                return operationContext.Settings.BlankLines.BlankLinesAfterTypeAndNamespace.Value.BlankLinesAfterIfNextConstructIsSimilar.MinBlankLinesAfter;
            }

            return operationContext.Settings.BlankLines.BlankLinesAfterTypeAndNamespace.Value.BlankLinesAfterIfNextConstructIsDifferent.MinBlankLinesAfter;
        }

        public override int? GetMaximumRequiredLinesAfter(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, bool isNextConstructSimilar)
        {
            if (this.GetNonSyntheticRightSister(node, operationContext) == Node.None)
            {
                return null;
            }

            if (operationContext.Settings.BlankLines.ClosingBraceNoEmptyLine && this.IsRightSisterClosingBrace(node, operationContext))
            {
                return 0;
            }

            if (isNextConstructSimilar)
            {
                return operationContext.Settings.BlankLines.BlankLinesAfterTypeAndNamespace.Value.BlankLinesAfterIfNextConstructIsSimilar.MaxBlankLinesAfter;
            }

            return operationContext.Settings.BlankLines.BlankLinesAfterTypeAndNamespace.Value.BlankLinesAfterIfNextConstructIsDifferent.MaxBlankLinesAfter;
        }

        public override bool ShouldSpaceNodeOnSameLine(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return false;
        }

        /// <summary>
        /// Walks right siblings one by one, skipping each for which DoesTextuallyExist is false. It
        /// returns the first one that exists, or Node.None when the siblings run out.
        /// </summary>
        private Node GetNonSyntheticRightSister(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            Node rightSister = operationContext.Ast.GetRightSisterNode(node);
            while (rightSister != Node.None)
            {
                if (operationContext.Ast.DoesTextuallyExist(rightSister, true))
                {
                    break;
                }

                rightSister = operationContext.Ast.GetRightSisterNode(rightSister);
            }

            return rightSister;
        }

        /// <summary>
        /// Repeats the sibling search. Node.None gives false, and only the TypeClosingBrace tag
        /// gives true.
        /// </summary>
        private bool IsRightSisterClosingBrace(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var rightSister = this.GetNonSyntheticRightSister(node, operationContext);
            if (rightSister != Node.None)
            {
                int rightSisterTag = operationContext.Ast.GetSyntaxTag(rightSister);
                return rightSisterTag == (int)CSSyntaxTag.TypeClosingBrace;
            }

            return false;
        }
    }
}
