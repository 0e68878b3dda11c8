/*
 * Supplies the spacing around the C# lambda operator. Both public methods look up the node's
 * syntax tag and, only when it matches LambdaOperator, return 1 or 0 from
 * OperatorLambdaSpaceBefore or OperatorLambdaSpaceAfter; any other tag gives null.
 */
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing
{
    internal class OperatorLambdaSpacesProvider : ISpacingProvider<CSharpCodeStyleSettings>
    {
        /// <summary>
        /// Tag value compared with the result of GetSyntaxTag; it must match the value the syntax
        /// tree reports for the lambda operator node.
        /// </summary>
        private const int LambdaOperator = 53;

        /// <summary>
        /// A single-case switch, so a node with any other tag falls through to null.
        /// </summary>
        public uint? GetRequiredSpacesBefore(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            int syntaxTag = operationContext.Ast.GetSyntaxTag(node);
            switch (syntaxTag)
            {
                case LambdaOperator:
                    return GetSpacesBeforeLambdaOperator(node, operationContext);
            }

            return null;
        }

        public uint? GetRequiredSpacesAfter(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            int syntaxTag = operationContext.Ast.GetSyntaxTag(node);
            switch (syntaxTag)
            {
                case LambdaOperator:
                    return GetSpacesAfterLambdaOperator(node, operationContext);
            }

            return null;
        }

        /// <summary>
        /// Gets the required spaces to apply before the lambda operator.
        /// </summary>
        private uint? GetSpacesBeforeLambdaOperator(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var spacesSettings = operationContext.Settings.SpacesSettings;
            // True gives 1 space and false gives 0; once the tag has matched, the result is never
            // null.
            return spacesSettings.OperatorLambdaSpaceBefore ? (uint)1 : 0;
        }

        /// <summary>
        /// Gets the required spaces to apply after the lambda operator.
        /// </summary>
        private uint? GetSpacesAfterLambdaOperator(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var spacesSettings = operationContext.Settings.SpacesSettings;
            // The right side is controlled independently, so the settings can ask for a space on
            // one side only, e.g. Before true and After false gives 1 and 0.
            return spacesSettings.OperatorLambdaSpaceAfter ? (uint)1 : 0;
        }
    }
}
