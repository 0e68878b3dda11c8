/*
 * Decides where a property declaration's braces go and whether its accessor body is indented,
 * formatted or unwrapped. Each override except ShouldIndentCloseBrace repeats the same collapse
 * test. The "auto-implemented properties on separate line" setting must be off, every accessor
 * must be auto-implemented, and both accessor-content strings from the base class must be null or
 * empty. When that test passes, the property stays on one line: both braces SameLine, no indenting
 * or formatting, unwrapping on. Otherwise the PropertyBracePosition setting applies. A change to
 * the collapse rule must be made in every copy so the methods stay consistent.
 */
using System.Collections.Generic;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectFormatters;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.BracePositions
{
    internal class PropertyBracePositionProvider : BlockBracePositionProvider
    {
        public override CodeStyleSettings.Common.BracePosition GetOpenBracePosition(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Computed before the setting check, so the accessor test runs even when the setting
            // makes its result irrelevant.
            bool autoImplemented = AspectFormatterInteropHelper.AreAllAccessorsAutoImplemented(operationContext.Ast, node);

            if (!operationContext.Settings.NewLines.AutoImplementedPropertiesOnSeparateLine)
            {
                if (autoImplemented)
                {
                    string contentBeforeFirstNode = this.GetAccessorContentBeforeFirstNode(node, operationContext);
                    string contentAfterLastNode = this.GetAccessorContentAfterLastNode(node, operationContext);

                    // Any text before the first accessor or after the last one cancels the
                    // collapse and falls through to the configured position.
                    if (string.IsNullOrEmpty(contentBeforeFirstNode) && string.IsNullOrEmpty(contentAfterLastNode))
                    {
                        return CodeStyleSettings.Common.BracePosition.SameLine;
                    }
                }
            }

            // Example: with the setting off, a property with only bare get and set accessors and
            // nothing around them returns SameLine; adding text around the accessors returns
            // PropertyBracePosition instead.
            return operationContext.Settings.BracePositionSettings.PropertyBracePosition;
        }

        /// <summary>
        /// Gets the Close Brace position for property accessor
        /// </summary>
        /// <param name="node">The node representing the property accessor</param>
        /// <param name="operationContext">The operation context</param>
        /// <returns>The position of the brace</returns>
        public override CodeStyleSettings.Common.BracePosition GetCloseBracePosition(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Same collapse test as GetOpenBracePosition, so both braces of a collapsed property
            // agree on SameLine.
            bool autoImplemented = AspectFormatterInteropHelper.AreAllAccessorsAutoImplemented(operationContext.Ast, node);

            if (!operationContext.Settings.NewLines.AutoImplementedPropertiesOnSeparateLine)
            {
                if (autoImplemented)
                {
                    string contentBeforeFirstNode = this.GetAccessorContentBeforeFirstNode(node, operationContext);
                    string contentAfterLastNode = this.GetAccessorContentAfterLastNode(node, operationContext);

                    if (string.IsNullOrEmpty(contentBeforeFirstNode) && string.IsNullOrEmpty(contentAfterLastNode))
                    {
                        return CodeStyleSettings.Common.BracePosition.SameLine;
                    }
                }
            }

            // Outside the collapsed case, a SameLine setting applies to the opening brace only;
            // the closing brace is moved to NewLine so it does not share a line with the last
            // accessor.
            if (operationContext.Settings.BracePositionSettings.PropertyBracePosition == CodeStyleSettings.Common.BracePosition.SameLine)
            {
                return CodeStyleSettings.Common.BracePosition.NewLine;
            }

            return operationContext.Settings.BracePositionSettings.PropertyBracePosition;
        }

        /// <summary>
        /// Indenting and formatting share one test, so a collapsed property is neither indented nor
        /// reformatted.
        /// </summary>
        public override bool ShouldIndentBody(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return this.ShouldProcessBody(operationContext, segmentNode);
        }

        public override bool ShouldFormatBody(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return this.ShouldProcessBody(operationContext, segmentNode);
        }

        /// <summary>
        /// Returns false only in the collapsed case and true in every other case, including when
        /// the setting is on or any accessor has a body.
        /// </summary>
        private bool ShouldProcessBody(FormatOperationContext<CSharpCodeStyleSettings> operationContext, Node segmentNode)
        {
            bool autoImplemented = AspectFormatterInteropHelper.AreAllAccessorsAutoImplemented(operationContext.Ast, segmentNode);

            if (!operationContext.Settings.NewLines.AutoImplementedPropertiesOnSeparateLine)
            {
                if (autoImplemented)
                {
                    string contentBeforeFirstNode = this.GetAccessorContentBeforeFirstNode(segmentNode, operationContext);
                    string contentAfterLastNode = this.GetAccessorContentAfterLastNode(segmentNode, operationContext);

                    if (string.IsNullOrEmpty(contentBeforeFirstNode) && string.IsNullOrEmpty(contentAfterLastNode))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// The inverse of ShouldProcessBody: it unwraps exactly the collapsed properties and
        /// returns false whenever the setting is on or any accessor is not auto-implemented.
        /// </summary>
        public override bool ShouldUnwrapBody(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            bool autoImplemented = AspectFormatterInteropHelper.AreAllAccessorsAutoImplemented(operationContext.Ast, segmentNode);

            if (!operationContext.Settings.NewLines.AutoImplementedPropertiesOnSeparateLine)
            {
                if (autoImplemented)
                {
                    string contentBeforeFirstNode = this.GetAccessorContentBeforeFirstNode(segmentNode, operationContext);
                    string contentAfterLastNode = this.GetAccessorContentAfterLastNode(segmentNode, operationContext);

                    return string.IsNullOrEmpty(contentBeforeFirstNode) && string.IsNullOrEmpty(contentAfterLastNode);
                }
            }

            return false;
        }

        public override bool ShouldIndentCloseBrace(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, CodeStyleSettings.Common.BracePosition bracePosition)
        {
            IList<Node> bodyNodes = operationContext.ModificationsMaintainer.GetChildNodes(operationContext.Ast, segmentNode);
            // A missing or empty child list means there is no body to align against, so the brace
            // is left unindented.
            if (bodyNodes == null || bodyNodes.Count == 0)
            {
                return false;
            }

            Node firstBodyNode = bodyNodes[0];
            Node lastBodyNode = bodyNodes[bodyNodes.Count - 1];

            int firstNodeEndLine = operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, firstBodyNode);
            int lastNodeStartLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, lastBodyNode);

            return firstNodeEndLine != lastNodeStartLine;
        }
    }
}
