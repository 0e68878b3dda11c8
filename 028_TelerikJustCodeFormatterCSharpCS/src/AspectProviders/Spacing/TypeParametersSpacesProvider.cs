/*
 * Supplies required space counts around the angle brackets and commas of a type-parameter list. It
 * works the same way as TypeArgumentsSpacesProvider but reads the TypeParameters bracket settings.
 * Each public method maps the node's syntax tag to one private helper, which returns 1 when its
 * setting is true and 0 when false. Node.None and every unhandled tag return null, so no count is
 * required.
 */
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing
{
    internal class TypeParametersSpacesProvider : ISpacingProvider<CSharpCodeStyleSettings>
    {
        /// <summary>
        /// Only '&gt;' (the space before the closing bracket) and ',' get a before-count; '&lt;'
        /// falls to the default and returns null.
        /// </summary>
        public uint? GetRequiredSpacesBefore(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (node == Node.None)
            {
                return null;
            }

            int tag = operationContext.Ast.GetSyntaxTag(node);

            switch (tag)
            {
                case CSharpSyntaxTag.GreaterThanToken:

                    return GetSpacesBeforeCloseAngleBracket(node, operationContext);

                case CSharpSyntaxTag.CommaToken:

                    return GetSpacesBeforeComma(node, operationContext);

                default:

                    return null;
            }
        }

        /// <summary>
        /// Only '&lt;' (the space after the opening bracket) and ',' get an after-count; '&gt;'
        /// falls to the default and returns null.
        /// </summary>
        public uint? GetRequiredSpacesAfter(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (node == Node.None)
            {
                return null;
            }

            int tag = operationContext.Ast.GetSyntaxTag(node);

            switch (tag)
            {
                case CSharpSyntaxTag.LessThanToken:
                    return GetSpacesAfterOpenAngleBracket(node, operationContext);

                case CSharpSyntaxTag.CommaToken:

                    return GetSpacesAfterComma(node, operationContext);

                default:

                    return null;
            }
        }

        /// <summary>
        /// The result depends on the setting alone, not on the node passed in; for example,
        /// TypeParametersCloseAngleBracketSpaceBefore set to true yields 1 space before '&gt;'.
        /// </summary>
        private uint? GetSpacesBeforeCloseAngleBracket(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return operationContext.Settings.SpacesSettings.TypeParametersCloseAngleBracketSpaceBefore ? 1U : 0U;
        }

        private uint? GetSpacesAfterOpenAngleBracket(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return operationContext.Settings.SpacesSettings.TypeParametersOpenAngleBracketSpaceAfter ? 1U : 0U;
        }

        /// <summary>
        /// Comma counts share the TypeParameterComma settings with TypeArgumentsSpacesProvider.
        /// </summary>
        private uint? GetSpacesBeforeComma(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return operationContext.Settings.SpacesSettings.TypeParameterCommaSpaceBefore ? 1U : 0U;
        }

        private uint? GetSpacesAfterComma(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return operationContext.Settings.SpacesSettings.TypeParameterCommaSpaceAfter ? 1U : 0U;
        }
    }
}
