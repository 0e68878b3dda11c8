/*
 * Base for the language rules that NewLineAspectFormatter applies. Every bound and decision
 * defaults to null and the element list to empty, which the formatter treats as no rule, so
 * behavior changes only where a subclass overrides; construct start and end default to the node
 * itself. ShouldSpaceNodeOnSameLine has no default and chooses whether two joined nodes get a
 * single space or none.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.Formatter.Common.NewLines
{
    public abstract class NewLinesProvider<TSettings>
        where TSettings : ISharedSettingObject
    {
        public abstract bool ShouldSpaceNodeOnSameLine(Node node, FormatOperationContext<TSettings> operationContext);

        /// <summary>
        /// Similar means both nodes exist and share a syntax tag; the formatter passes this answer
        /// into the bounds for lines after a node.
        /// </summary>
        public virtual bool AreSimilarElements(Node node, Node otherNode, FormatOperationContext<TSettings> operationContext)
        {
            if (node == Node.None || otherNode == Node.None)
            {
                return false;
            }

            return operationContext.Ast.GetSyntaxTag(node) == operationContext.Ast.GetSyntaxTag(otherNode);
        }

        public virtual Node GetConstructStartNode(Node node, FormatOperationContext<TSettings> operationContext)
        {
            if (node == Node.None)
            {
                return Node.None;
            }

            return node;
        }

        /// <summary>
        /// The formatter uses a minimum and maximum pair only when both are non-null and the
        /// minimum is not above the maximum.
        /// </summary>
        public virtual int? GetMinimumRequiredLinesBefore(Node node, FormatOperationContext<TSettings> operationContext)
        {
            return null;
        }

        public virtual int? GetMaximumRequiredLinesBefore(Node node, FormatOperationContext<TSettings> operationContext)
        {
            return null;
        }

        public virtual Node GetConstructEndNode(Node node, FormatOperationContext<TSettings> operationContext)
        {
            if (node == Node.None)
            {
                return Node.None;
            }

            return node;
        }

        public virtual int? GetMinimumRequiredLinesAfter(Node node, FormatOperationContext<TSettings> operationContext, bool isNextConstructSimilar)
        {
            return null;
        }

        public virtual int? GetMaximumRequiredLinesAfter(Node node, FormatOperationContext<TSettings> operationContext, bool isNextConstructSimilar)
        {
            return null;
        }

        public virtual bool? ShouldPlaceNodeOnNewLine(Node node, FormatOperationContext<TSettings> operationContext)
        {
            return null;
        }

        public virtual bool? IsNodeOnTheSameLine(Node node, FormatOperationContext<TSettings> operationContext)
        {
            return null;
        }

        public virtual IEnumerable<Node> GetNewLineElements(Node segmentNode, FormatOperationContext<TSettings> operationContext)
        {
            return Enumerable.Empty<Node>();
        }
    }
}
