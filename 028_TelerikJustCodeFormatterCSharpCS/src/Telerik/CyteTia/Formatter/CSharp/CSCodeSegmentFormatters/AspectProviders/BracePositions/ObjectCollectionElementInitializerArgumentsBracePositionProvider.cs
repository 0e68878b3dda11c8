/*
 * Decides how the braces of an object or collection element initializer's argument list are placed
 * and indented during C# formatting, based on the brace-position settings. The formatter asks this
 * provider about each segment node: whether to format, indent or unwrap the body, where each brace
 * goes, and how far the brace and the body should shift. Most answers depend on two checks. One is
 * whether the initializer currently sits on one line. The other is whether a simple block (two or
 * three children) should collapse onto one line under the settings. Node lookups and single-line
 * detection are delegated to BracePositionHelper, and the two constructor flags are readonly, so
 * they stay fixed for the provider's lifetime.
 */
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.BracePositions;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.BracePositions
{
    internal class ObjectCollectionElementInitializerArgumentsBracePositionProvider : IBracePositionProvider<CSharpCodeStyleSettings>
    {
        #region Fields

        /// <summary>
        /// Passed to the helper's single-line check in IsSingleLineInitializer; it is false when
        /// the parameterless constructor is used.
        /// </summary>
        private readonly bool useCurrentState;
        /// <summary>
        /// When true, single-line initializers are formatted even if the
        /// FormatSingleLineInitializers setting is off; it is false when the parameterless
        /// constructor is used.
        /// </summary>
        private readonly bool forceFormat;

        #endregion

        #region .ctor

        /// <summary>
        /// Leaves both flags at false, so every decision follows the settings alone.
        /// </summary>
        public ObjectCollectionElementInitializerArgumentsBracePositionProvider()
        {
        }

        public ObjectCollectionElementInitializerArgumentsBracePositionProvider(bool useCurrentState, bool forceFormat)
        {
            this.useCurrentState = useCurrentState;
            this.forceFormat = forceFormat;
        }

        #endregion

        public bool ShouldIndentBody(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return ShouldProcessBody(operationContext, segmentNode);
        }

        public bool ShouldUnwrapBody(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // A single-line initializer is never unwrapped; any other initializer is unwrapped
            // only when simple blocks are set to collapse and this block is simple.
            if (IsSingleLineInitializer(segmentNode, operationContext))
            {
                return false;
            }

            return ShouldFormatOnSingleLineIfSimpleBlock(segmentNode, operationContext);
        }

        public BracePosition GetOpenBracePosition(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // A single-line initializer that neither the flag nor the setting allows to be
            // formatted keeps its open brace at the end of the line, so nothing moves.
            if (!ShouldFormatIfSingleLineInitializer(segmentNode, operationContext))
            {
                return BracePosition.EndOfLine;
            }

            // Even under the end-of-line setting, the open brace moves to the beginning of the
            // line when the parent's left sibling has syntax tag 150; in every other case the
            // configured position is returned.
            if (operationContext.Settings.BracePositionSettings.ArrayObjectAndCollectionInitializerBracePosition.Value == BracePosition.EndOfLine)
            {
                Node nodeForOpenBracePosition = operationContext.Ast.GetParentNode(segmentNode);
                if (nodeForOpenBracePosition != Node.None)
                {
                    Node sisterNode = operationContext.Ast.GetLeftSisterNode(nodeForOpenBracePosition);
                    if (sisterNode != Node.None)
                    {
                        var syntaxTag = operationContext.Ast.GetSyntaxTag(sisterNode);
                        if (syntaxTag == 150)
                        {
                            return BracePosition.BeginningOfLine;
                        }
                    }
                }
            }

            return operationContext.Settings.BracePositionSettings.ArrayObjectAndCollectionInitializerBracePosition.Value;
        }

        public BracePosition GetCloseBracePosition(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (!ShouldFormatIfSingleLineInitializer(segmentNode, operationContext))
            {
                return BracePosition.EndOfLine;
            }

            // Under the end-of-line setting the close brace goes to the beginning of its own line
            // while the open brace stays trailing; any other setting applies to both braces alike.
            if (operationContext.Settings.BracePositionSettings.ArrayObjectAndCollectionInitializerBracePosition == BracePosition.EndOfLine)
            {
                return BracePosition.BeginningOfLine;
            }

            return operationContext.Settings.BracePositionSettings.ArrayObjectAndCollectionInitializerBracePosition.Value;
        }

        public bool ShouldFormatBody(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return ShouldProcessBody(operationContext, segmentNode);
        }

        /// <summary>
        /// Shared by ShouldIndentBody, ShouldFormatBody and ShouldFormatCloseBrace. A single-line
        /// initializer is processed only when forced or when the setting allows it; a multi-line
        /// one is processed unless it is a simple block that will collapse onto one line.
        /// </summary>
        private bool ShouldProcessBody(FormatOperationContext<CSharpCodeStyleSettings> operationContext, Node segmentNode)
        {
            if (IsSingleLineInitializer(segmentNode, operationContext))
            {
                return forceFormat || operationContext.Settings.BracePositionSettings.FormatSingleLineInitializers.Value;
            }

            return !ShouldFormatOnSingleLineIfSimpleBlock(segmentNode, operationContext);
        }

        public Node GetNodeForOpenBracePosition(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Prefers the segment's non-synthetic left sibling and falls back to the parent's left
            // sibling, which may itself be Node.None; a Node.None segment yields Node.None.
            if (segmentNode != Node.None)
            {
                Node sisterNode = operationContext.Ast.GetLeftSisterNode(segmentNode);
                if (sisterNode != Node.None && !operationContext.Ast.IsSyntheticNode(sisterNode))
                {
                    return sisterNode;
                }

                Node parentNode = operationContext.Ast.GetParentNode(segmentNode);
                if (parentNode != Node.None)
                {
                    return operationContext.Ast.GetLeftSisterNode(parentNode);
                }
            }

            return Node.None;
        }

        public int GetBraceIndentationSize(Node braceNode, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition, ushort indentationSize)
        {
            // The result is the brace line's current fixed indentation minus the indentation
            // inferred for the brace node; for example, a line at 8 with an inferred 4 gives 4.
            int nodeIndentation = BracePositionHelper<CSharpCodeStyleSettings>.InferNodeIndentation(braceNode, operationContext);
            int currentBraceIndentation = operationContext.IndentationsMaintainer.GetIndentationForLineFixed(operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, braceNode));

            var requiredIndentation = currentBraceIndentation - nodeIndentation;

            return requiredIndentation;
        }

        public int GetBodyIndentationSize(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition, ushort indentationSize)
        {
            // The body is measured from the first node after the open brace; with no such node the
            // shift is 0.
            Node bodyNode = GetFirstNodeAfterOpenBraceNode(segmentNode, operationContext);
            if (bodyNode == Node.None)
            {
                return 0;
            }

            int nodeIndentation = BracePositionHelper<CSharpCodeStyleSettings>.InferNodeIndentation(bodyNode, operationContext);
            int currentBodyIndentation = operationContext.IndentationsMaintainer.GetIndentationForLineFixed(operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, bodyNode));

            // Adds one indentation step to the body line's current indentation before subtracting
            // the inferred one; for example, current 8, step 4 and inferred 10 give 2.
            int content = currentBodyIndentation + indentationSize - nodeIndentation;

            return content;
        }

        public Node GetOpenBraceNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return BracePositionHelper<CSharpCodeStyleSettings>.GetOpenBraceNode(segmentNode, operationContext);
        }

        public Node GetCloseBraceNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return BracePositionHelper<CSharpCodeStyleSettings>.GetCloseBraceNode(segmentNode, operationContext);
        }

        public Node GetFirstNodeAfterOpenBraceNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return BracePositionHelper<CSharpCodeStyleSettings>.GetFirstNodeAfterOpenBraceNode(segmentNode, operationContext);
        }

        public Node GetFirstNodeAfterSegmentNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return BracePositionHelper<CSharpCodeStyleSettings>.GetFirstNodeAfterSegmentNode(segmentNode, operationContext);
        }

        public Node GetLastNodeBeforeCloseBraceNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return BracePositionHelper<CSharpCodeStyleSettings>.GetLastNodeBeforeCloseBraceNode(segmentNode, operationContext);
        }

        #region Helpers

        /// <summary>
        /// False only for a single-line initializer when neither forceFormat nor the
        /// FormatSingleLineInitializers setting applies; both brace-position getters,
        /// ShouldFormatOpenBrace and ShouldIndentCloseBrace rely on it.
        /// </summary>
        private bool ShouldFormatIfSingleLineInitializer(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return forceFormat || operationContext.Settings.BracePositionSettings.FormatSingleLineInitializers.Value || !IsSingleLineInitializer(segmentNode, operationContext);
        }

        public bool IsSingleLineInitializer(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return BracePositionHelper<CSharpCodeStyleSettings>.IsSingleLineInitializer(segmentNode, operationContext, useCurrentState);
        }

        public bool ShouldIndentOpenBrace(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition)
        {
            // Only an open brace kept at the end of the line is left unindented.
            if (bracePosition == BracePosition.EndOfLine)
            {
                return false;
            }

            return true;
        }

        public bool ShouldIndentCloseBrace(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition)
        {
            // The checks run in order. A simple block that is collapsing never indents its close
            // brace, and any initializer that is to be formatted always does. Only an unformatted
            // single-line initializer reaches the position test, where end-of-line means no
            // indent.
            if (ShouldFormatOnSingleLineIfSimpleBlock(segmentNode, operationContext))
            {
                return false;
            }

            if (ShouldFormatIfSingleLineInitializer(segmentNode, operationContext))
            {
                return true;
            }

            if (bracePosition == BracePosition.EndOfLine)
            {
                return false;
            }

            return true;
        }

        public bool ShouldFormatOpenBrace(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return ShouldFormatIfSingleLineInitializer(segmentNode, operationContext);
        }

        public bool ShouldFormatCloseBrace(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition)
        {
            return ShouldProcessBody(operationContext, segmentNode);
        }

        private bool ShouldFormatOnSingleLineIfSimpleBlock(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Both conditions must hold: the FormatSimpleBlocksOnSingleLine setting and a simple
            // block; this result both suppresses body processing and enables unwrapping.
            return operationContext.Settings.BracePositionSettings.FormatSimpleBlocksOnSingleLine.Value
                   && IsSimpleInitializerBlock(segmentNode, operationContext);
        }

        private bool IsSimpleInitializerBlock(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Counts the direct children of the segment node; a count of 2 or 3 is simple, so 1 or
            // 4 children are not.
            int bodyCount = operationContext.Ast.GetChildCount(segmentNode);

            return bodyCount >= 2 && bodyCount <= 3;
        }

        #endregion
    }
}
