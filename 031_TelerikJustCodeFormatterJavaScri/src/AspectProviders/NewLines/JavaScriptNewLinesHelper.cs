/*
 * Adapts the shared generic NewLinesHelper to JavaScript settings by forwarding both inference
 * calls unchanged. It adds no JavaScript-specific rule, so blank-line inference for JavaScript
 * matches the common helper.
 */
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.NewLines
{
    internal class JavaScriptNewLinesHelper : INewLinesHelper<JavaScriptCodeStyleSettings>
    { 
        #region Implementation of INewLinesHelper<JavaScriptCodeStyleSettings>

        /// <summary>
        /// Returns whatever the common helper infers for the lines before the node.
        /// </summary>
        public int InferNewLinesBefore(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return NewLinesHelper<JavaScriptCodeStyleSettings>.InferNewLinesBefore(node, operationContext);
        }

        /// <summary>
        /// Returns whatever the common helper infers for the lines after the node.
        /// </summary>
        public int InferNewLinesAfter(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return NewLinesHelper<JavaScriptCodeStyleSettings>.InferNewLinesAfter(node, operationContext);
        }

        #endregion
    }
}
