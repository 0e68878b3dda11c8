/*
 * Handles line breaks inside a Less mixin guard. The static GetFormatOnSingleLineOptionValue is
 * the single switch, and both GetNewLineElements and ShouldPlaceNodeOnNewLine depend on it. It is
 * true only for Less settings with the mixin-guard one-line option on. The guard's children are
 * listed, with infix-expression children replaced by their parts. IsNodeOnTheSameLine compares
 * each node with its previous sibling, or with the parent's previous sibling when it is a first
 * part.
 */
using System.Collections.Generic;

namespace Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectProviders.NewLines
{
    using Telerik.JustCode.CodeStyleSettings.Common.Interfaces;
    using Telerik.JustCode.CodeStyleSettings.Less;
    using CommonLanguageModel.Core;
    using Telerik.JustCode.Formatter.Common;
    using Telerik.JustCode.Formatter.Common.NewLines;
    using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectFormatters;

    internal class MixinGuardNewLinesProvider : NewLinesProvider<CodeStyleSettings.Common.CssBasedLanguagesCodeStyleSettings>
    {
        public static bool GetFormatOnSingleLineOptionValue(FormatOperationContext<CodeStyleSettings.Common.CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            // The && short-circuits, so the Less cast is reached only for Less settings; CSS
            // settings give false.
            return AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext) && ((LessCodeStyleSettings)operationContext.Settings).NewLines.FormatMixinGuardsInOneLineOption;
        }

        public override IEnumerable<Node> GetNewLineElements(Node segmentNode, FormatOperationContext<CodeStyleSettings.Common.CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            if (MixinGuardNewLinesProvider.GetFormatOnSingleLineOptionValue(operationContext))
            {
                // Unlike the function and infix providers, this one does not skip the first child,
                // so the first child is listed too.
                var childNodes = operationContext.Ast.GetChildNodes(segmentNode);

                foreach (var childNode in childNodes)
                {
                    var formatter = childNode;
                    var syntaxTag = operationContext.Ast.GetSyntaxTag(formatter);

                    if (syntaxTag != LessSyntaxTag.InfixExpression)
                    {
                        yield return formatter;
                    }
                    else
                    {
                        // skip one level 
                        var parts = operationContext.Ast.GetChildNodes(formatter);
                        // If a guard child is an infix expression, its own child nodes are yielded
                        // one by one in place of the expression itself.
                        foreach (var part in parts)
                        {
                            yield return part;
                        }
                    }
                }
            }
        }

        public override bool ShouldSpaceNodeOnSameLine(Node node, FormatOperationContext<CodeStyleSettings.Common.CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            // Nodes kept on the same line are spaced, as in the infix provider, unlike function
            // expressions and declarations.
            return true;
        }

        public override bool? ShouldPlaceNodeOnNewLine(Node node, FormatOperationContext<CodeStyleSettings.Common.CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            if (MixinGuardNewLinesProvider.GetFormatOnSingleLineOptionValue(operationContext))
            {
                return false;
            }

            return null;
        }

        public override bool? IsNodeOnTheSameLine(Node node, FormatOperationContext<CodeStyleSettings.Common.CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            var leftSister = operationContext.Ast.GetLeftSisterNode(node);
            // A first child, including the first part of a flattened infix expression, has no
            // previous sibling, so the parent's is used; if that is also Node.None, it is still
            // passed to the helper.
            if (leftSister == Node.None)
            {
                // we get the parent and then we check for its left sister
                var parent = operationContext.Ast.GetParentNode(node);
                leftSister = operationContext.Ast.GetLeftSisterNode(parent);
            }

            return CssNewLinesHelper.AreTwoNodesOnTheSameLine(leftSister, node, operationContext);
        }
    }
}
