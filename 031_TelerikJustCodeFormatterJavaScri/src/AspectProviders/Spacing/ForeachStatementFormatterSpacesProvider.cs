using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.JavaScript.JavaScriptFormattingPasses;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Spacing
{
  /// <summary>
  /// Provides the aspects for foreach statement formatter
  /// </summary>
  internal class ForeachStatementFormatterSpacesProvider : ISpacingProvider<JavaScriptCodeStyleSettings>
  {
    /// <summary>
    /// Gets the required space before anchor.
    /// </summary>
    /// <param name="node">The node.</param>
    /// <param name="operationContext">The operation context.</param>
    /// <returns>How many spaces are required before anchor.
    /// Null - the formatter would not mind how many spaces are there before anchor.</returns>
    public uint? GetRequiredSpacesBefore(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
    {
      switch (operationContext.Ast.GetSyntaxTag(node))
      {
        case JavaScriptTags.OpenParenthesis:
          return this.GetSpacesBeforeOpenParenthesis(node, operationContext);
        case JavaScriptTags.CloseParenthesis:
          return this.GetSpacesBeforeCloseParenthesis(node, operationContext);
        default:
          break;
      }

      return null;
    }

    /// <summary>
    /// Gets the required space after anchor.
    /// </summary>
    /// <param name="node">The node.</param>
    /// <param name="operationContext">The operation context.</param>
    /// <returns>How many spaces are required after anchor
    /// Null - the formatter would not mind how many spaces are there after anchor.</returns>
    public uint? GetRequiredSpacesAfter(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
    {
      switch (operationContext.Ast.GetSyntaxTag(node))
      {
        case JavaScriptTags.OpenParenthesis:
          return this.GetSpacesAfterOpenParenthesis(node, operationContext);
        default:
          break;
      }

      return null;
    }

    private uint? GetSpacesBeforeOpenParenthesis(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
    {
      return operationContext.Settings.Spacing.KeywordSpace ? 1u : 0u;
    }

    private uint? GetSpacesBeforeCloseParenthesis(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
    {
      return operationContext.Settings.Spacing.ConditionSpace ? 1u : 0u;
    }

    private uint? GetSpacesAfterOpenParenthesis(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
    {
      return operationContext.Settings.Spacing.ConditionSpace ? 1u : 0u;
    }
  }
}
