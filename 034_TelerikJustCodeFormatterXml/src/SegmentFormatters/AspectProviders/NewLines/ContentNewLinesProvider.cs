/*
 * Decides line breaks for the empty element nodes that sit directly in a segment.
 * ShouldPlaceNodeOnNewLine asks for a new line unless an '@' or "@:" prefix follows preceding
 * text, or the element is named in the exclusions list. An excluded element stays inline after
 * text or inside another excluded element; otherwise the decision is left open with null. Line
 * comparisons use the nearest earlier node that holds data, measured from its last non-blank
 * character.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CodeStyleSettings.Html;
using Telerik.JustCode.CodeStyleSettings.Xaml;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Language.Xml.TS;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.Xml.SegmentFormatters.AspectFormatters;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.Formatter.Xml.SegmentFormatters.AspectProviders.NewLines
{
    internal class ContentNewLinesProvider : NewLinesProvider<XmlBasedLanguagesCodeStyleSettings>
    {
        public override bool? ShouldPlaceNodeOnNewLine(Node node, FormatOperationContext<XmlBasedLanguagesCodeStyleSettings> operationContext)
        {
            var previousNode = XmlAspectFormatterInteropHelper.GetPreviousNodeContainingData(node, operationContext);
            // GetPreviousNodeContainingData returns a whitespace node only when it holds text, so
            // this branch means text comes right before the node. Together with an '@' prefix it
            // leaves the decision open by returning null.
            if (previousNode != Node.None && operationContext.Ast.GetSyntaxTag(previousNode) == (int)XmlSyntaxTagConstants.WhiteSpaceNode
                && XmlAspectFormatterInteropHelper.IsThereAtSymbolInFrontOfTheNode(node, operationContext))
            {
                return null;
            }

            // The option is non-null only for HTML and XAML settings, and GetElementName gives an
            // empty string for nodes that are not elements.
            var exclusionElements = XmlAspectFormatterInteropHelper.GetElementsExclusionsOption(operationContext.Settings);
            if (exclusionElements != null &&
                exclusionElements.Value.Contains(XmlAspectFormatterInteropHelper.GetElementName(node, operationContext)))
            {
                return this.ShouldPlaceEmptyElementFromTheExclusionsCollectionOnNewLine(node, operationContext);
            }

            return true;
        }
        
        /// <summary>
        /// Relies on the caller having found a non-null exclusions option for the same settings, so
        /// exclusionsOption.Value is read without a null check.
        /// </summary>
        private bool? ShouldPlaceEmptyElementFromTheExclusionsCollectionOnNewLine(Node element,
            FormatOperationContext<XmlBasedLanguagesCodeStyleSettings> operationContext)
        {
            var exclusionsOption = XmlAspectFormatterInteropHelper.GetElementsExclusionsOption(operationContext.Settings);

            var previousElement = XmlAspectFormatterInteropHelper.GetPreviousNodeContainingData(element, operationContext);
            // An excluded element right after a text node stays on the same line.
            if (previousElement != Node.None && operationContext.Ast.GetSyntaxTag(previousElement) == XmlAspectFormatterInteropHelper.TextSyntaxTag)
            {
                return false;
            }

            // The grandparent is taken as the enclosing element. If that element is also excluded,
            // the child stays inline; in all other cases null leaves the choice to other
            // providers.
            var parentElementNode = operationContext.Ast.GetParentNode(operationContext.Ast.GetParentNode(element));
            string parentElementName = XmlAspectFormatterInteropHelper.GetElementName(parentElementNode, operationContext);

            if (exclusionsOption.Value.Contains(parentElementName))
            {
                return false;
            }

            return null;
        }

        /// <summary>
        /// Compares the start line of node with the end line of the previous data node. For a
        /// whitespace node that holds text, the line of its last non-blank character is used
        /// instead, so trailing blank lines do not count. Null means there is no previous data
        /// node.
        /// </summary>
        public override bool? IsNodeOnTheSameLine(Node node, FormatOperationContext<XmlBasedLanguagesCodeStyleSettings> operationContext)
        {
            Node prevNode = XmlAspectFormatterInteropHelper.GetPreviousNodeContainingData(node, operationContext);
            if (prevNode == Node.None)
            {
                return null;
            }

            if (operationContext.Ast.GetSyntaxTag(prevNode) == (int)XmlSyntaxTagConstants.WhiteSpaceNode)
            {
                return
                    XmlAspectFormatterInteropHelper.GetWhiteSpaceNodeEndLocation(prevNode, operationContext).Line ==
                    operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, node);
            }

            return operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, prevNode) ==
                   operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, node);
        }

        /// <summary>
        /// Only direct empty-element children of the segment are candidates; full elements and text
        /// are never returned here.
        /// </summary>
        public override IEnumerable<Node> GetNewLineElements(Node segmentNode, FormatOperationContext<XmlBasedLanguagesCodeStyleSettings> operationContext)
        {
            return operationContext.Ast
                            .GetChildNodes(segmentNode)
                            .Where(child => operationContext.Ast.GetSyntaxTag(child) == (int)XmlSyntaxTagConstants.EmptyElementNode);
        }

        /// <summary>
        /// True only for HTML and XAML settings; plain XML settings give false.
        /// </summary>
        public override bool ShouldSpaceNodeOnSameLine(Node node, FormatOperationContext<XmlBasedLanguagesCodeStyleSettings> operationContext)
        {
            return (operationContext.Settings is HtmlCodeStyleSettings) || (operationContext.Settings is XamlCodeStyleSettings);
        }
    }
}
