/*
 * Decides line breaks for a constructor initializer node. ShouldPlaceNodeOnNewLine follows the
 * initializer-on-new-line setting but keeps a break when text other than whitespace sits before
 * the initializer. IsNodeOnTheSameLine compares the node's start line with the end line of a
 * preceding sibling. GetNewLineElements offers the non-synthetic children of a segment, and
 * same-line spacing follows the colon-space-before setting.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.NewLines
{
    internal class ConstructorInitializerNewLinesProvider :
        NewLinesProvider<CSharpCodeStyleSettings>
    {
        public override bool? ShouldPlaceNodeOnNewLine(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (node != Node.None)
            {
                // Any other tag gives false, and Node.None gives null.
                if (operationContext.Ast.GetSyntaxTag(node) == (int)CSSyntaxTag.ConstructorInitializer)
                {
                    bool result = operationContext.Settings.NewLines.ConstructorInitializerOnNewLine.Value;    
                    // With the setting off, a new line is still chosen when non-whitespace text
                    // lies between the parent's previous sibling and the initializer.
                    if (!result)
                    {
                        var parent = operationContext.Ast.GetParentNode(node);
                        if (parent != Node.None)
                        {
                            Node leftSister = operationContext.Ast.GetLeftSisterNode(parent);
                            if (leftSister != Node.None)
                            {
                                // Despite the variable name, this is the end of the parent's left
                                // sibling, not of the parent itself.
                                var parentEndLocation = operationContext.ModificationsMaintainer.GetEndLocation(operationContext.Ast, leftSister);
                                var initializerStartLocation = operationContext.ModificationsMaintainer.GetStartLocation(operationContext.Ast, node);

                                string contentBetween = operationContext
                                    .ModificationsMaintainer
                                    .GetContent(parentEndLocation.Line, parentEndLocation.Column, initializerStartLocation.Line, initializerStartLocation.Column);

                                // Example: if only spaces and a newline lie between them, the text
                                // trims to empty and the result is false; a comment there leaves
                                // text, giving true.
                                result = !string.IsNullOrEmpty(contentBetween.Trim());
                            }
                        }
                    }

                    return result;
                }

                return false;
            }

            return null;
        }

        public override bool? IsNodeOnTheSameLine(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (node != Node.None)
            {
                int nodeStartLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, node);
                int leftSisterLine = 0;
                // A node with a previous sibling is compared against that sibling's end line.
                // Otherwise the previous sibling of the parent is used, and when neither exists
                // the result is null.
                Node leftSister = operationContext.Ast.GetLeftSisterNode(node);
                if (leftSister != Node.None)
                {
                    leftSisterLine = operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, leftSister);
                    return nodeStartLine == leftSisterLine;
                }
                
                var parent = operationContext.Ast.GetParentNode(node);
                if (parent != Node.None)
                {
                    leftSister = operationContext.Ast.GetLeftSisterNode(parent);
                    if (leftSister != Node.None)
                    {
                        leftSisterLine = operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, leftSister);
                        return nodeStartLine == leftSisterLine;
                    }
                }
            }

            return null;
        }

        public override IEnumerable<Node> GetNewLineElements(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Children the tree marks as synthetic are dropped, so only non-synthetic children get
            // new-line handling.
            return operationContext.Ast.GetChildNodes(segmentNode).Where(child => !operationContext.Ast.IsSyntheticNode(child));
        }

        public override bool ShouldSpaceNodeOnSameLine(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return operationContext.Settings.SpacesSettings.ConstructorInitializerColonSpaceBefore;
        }
    }
}
