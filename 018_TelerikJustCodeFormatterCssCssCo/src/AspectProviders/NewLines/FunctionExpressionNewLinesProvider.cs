/*
 * Controls line breaks inside a Less function expression when the one-line option for function
 * expressions is on. GetNewLineElements lists the children after the first and replaces any
 * infix-expression argument with its own children. ShouldPlaceNodeOnNewLine then answers false for
 * the nodes. IsNodeOnTheSameLine compares the end line of the previous sibling with the node's
 * start line, both read through the modifications maintainer. The first part of a flattened infix
 * argument has no sibling, so the parent's previous sibling is used for it instead.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.Less;
using Telerik.JustCode.Common;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectFormatters;

namespace Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectProviders.NewLines
{
    using Telerik.JustCode.CodeStyleSettings.Common.Interfaces;
    using Telerik.JustCode.CommonLanguageModel.Core;

    internal class FunctionExpressionNewLinesProvider : NewLinesProvider<CodeStyleSettings.Common.CssBasedLanguagesCodeStyleSettings>
    {
        public override System.Collections.Generic.IEnumerable<Node> GetNewLineElements(Node segmentNode, FormatOperationContext<CodeStyleSettings.Common.CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext))
            {
                // The method is an iterator: with CSS settings or with the option off it yields
                // nothing, and these checks run only when the result is enumerated.
                if (((LessCodeStyleSettings)operationContext.Settings).NewLines.FormatFunctionExpressionInOneLineOption)
                {
                    var newLineElements = operationContext.Ast.GetChildNodes(segmentNode).Skip(1);

                    foreach (var newLineElement in newLineElements)
                    {
                        // an argument that is an infix expression contributes its parts
                        var lastArgSyntaxTag = operationContext.Ast.GetSyntaxTag(newLineElement);
                        // Flattening goes one level deep, so each child of an infix argument is
                        // checked on its own; deeper nesting is not expanded.
                        if (lastArgSyntaxTag == LessSyntaxTag.InfixExpression)
                        {
                            var lastArgParts = operationContext.Ast.GetChildNodes(newLineElement);
                            foreach (var lastArgPart in lastArgParts)
                            {
                                yield return lastArgPart;
                            }
                        }
                        else
                        {
                            yield return newLineElement;
                        }
                    }
                }
            }
        }

        public override bool ShouldSpaceNodeOnSameLine(Node node, FormatOperationContext<CodeStyleSettings.Common.CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            return false;
        }

        public override bool? ShouldPlaceNodeOnNewLine(Node node, FormatOperationContext<CodeStyleSettings.Common.CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext))
            {
                if (((LessCodeStyleSettings)operationContext.Settings).NewLines.FormatFunctionExpressionInOneLineOption)
                {
                    return false;
                }
            }
            return null;
        }

        public override bool? IsNodeOnTheSameLine(Node node, FormatOperationContext<CodeStyleSettings.Common.CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            if (node != Node.None)
            {
                var leftSisterEndLine = GetLeftSisterEndLine(node, operationContext);
                // No sibling at either level means there is nothing to compare against, so the
                // answer is null rather than false.
                if (leftSisterEndLine == null)
                {
                    return null;
                }

                var nodeStartLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, node);

                return leftSisterEndLine.Value == nodeStartLine;
            }

            return null;
        }

        private int? GetLeftSisterEndLine(Node node, FormatOperationContext<CodeStyleSettings.Common.CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            var leftSister = operationContext.Ast.GetLeftSisterNode(node);
            if (leftSister != Node.None)
            {
                return operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, leftSister);
            }
                
            // if the node has no left sister, so we have to check its parent node for left sister
            var parentNode = operationContext.Ast.GetParentNode(node);
            // Only one level up is searched; if the parent is itself a first child, the result is
            // null.
            var parentLeftSister = operationContext.Ast.GetLeftSisterNode(parentNode);
            if (parentLeftSister != Node.None)
            {
                return operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, parentLeftSister);
            }

            return null;
        }
    }
}
