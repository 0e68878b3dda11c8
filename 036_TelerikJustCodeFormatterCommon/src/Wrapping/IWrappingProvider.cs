/*
 * Declares the members a wrapping provider offers over Node values: yes-or-no wrap and unwrap
 * decisions, lookups of the first, second and last elements involved, indentation sizes, a
 * WrapStyle and a maximum end column. Every member except SingleSpaceAfterUnWrap takes a
 * FormatOperationContext<T>.
 */
using System;
using System.Collections.Generic;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Utils;

namespace Telerik.JustCode.Formatter.Common.Wrapping
{
    /// <summary>
    /// The constraint means any T used here can be treated as an ISharedSettingObject.
    /// </summary>
    public interface IWrappingProvider<T> where T : ISharedSettingObject
    {
        bool SingleSpaceAfterUnWrap { get; }

        bool IsElementWrapped(Node wrapElement, FormatOperationContext<T> operationContext);

        /// <summary>
        /// Indentation size is a ushort, so it cannot be negative; getLineIndentation maps one int
        /// to another and is also passed to ShouldWrapElement and ShouldUnWrapElement.
        /// </summary>
        bool ShouldPreWrapElement(Node wrapElement, Node node, FormatOperationContext<T> operationContext, ushort indentationSize, Func<int, int> getLineIndentation);

        /// <summary>
        /// Takes the same inputs as ShouldPreWrapElement plus the wrapInitiallyWrappedElementsOnly
        /// flag.
        /// </summary>
        bool ShouldWrapElement(Node wrapElement, Node node, FormatOperationContext<T> operationContext, ushort indentationSize, Func<int, int> getLineIndentation, bool wrapInitiallyWrappedElementsOnly);

        bool ShouldUnWrapElement(Node wrapElement, Node node, FormatOperationContext<T> operationContext, ushort indentationSize, Func<int, int> getLineIndentation);

        IEnumerable<Node> GetWrapElements(Node node, FormatOperationContext<T> operationContext);

        /// <summary>
        /// getNodeForRealWrapOperation is the only input beyond the element and context, so a
        /// result that changes for the same element and context can only come from this flag.
        /// </summary>
        Node GetNodeForWrapElement(Node wrapElement, FormatOperationContext<T> operationContext, bool getNodeForRealWrapOperation);

        Node GetSecondWrapElement(Node node, FormatOperationContext<T> operationContext);

        Node GetFirstWrapElement(Node segmentNode, FormatOperationContext<T> operationContext);

        Node GetNodeForUnWrap(Node wrapElement, Node segmentNode, FormatOperationContext<T> operationContext);

        /// <summary>
        /// Unlike InferWrapElementIndentation, this also takes the segment node and an indentation
        /// size.
        /// </summary>
        int GetWrapElementIndentationSize(Node wrapElement, Node segmentNode, FormatOperationContext<T> operationContext, ushort indentationSize);

        int InferWrapElementIndentation(Node wrapElement, FormatOperationContext<T> operationContext);

        Node GetFirstUnwrapElement(Node segmentNode, FormatOperationContext<T> operationContext);

        Node GetLastElementToBeUnwrapped(Node segmentNode, FormatOperationContext<T> operationContext);

        WrapStyle GetWrapStyle(Node segmentNode, FormatOperationContext<T> operationContext);

        bool DoesSegmentNodeNeedWrapping(Node segmentNode, FormatOperationContext<T> operationContext, ushort indentationSize);

        int GetMaxEndColumnOfWrapElement(Node wrapElement, FormatOperationContext<T> operationContext);

        bool ShouldIndentMultilineWrapElement(Node wrapElement, FormatOperationContext<T> operationContext);
    }
}
