using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.JavaScript.JavaScriptFormattingPasses;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Spacing
{
  /// <summary>
  /// Provides the aspects for infix expression formatter
  /// </summary>
  internal class InfixExpressionFormatterSpacesProvider : ISpacingProvider<JavaScriptCodeStyleSettings>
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
        case JavaScriptTags.EqualPunct:
        case JavaScriptTags.MultiplicationPunct:
        case JavaScriptTags.DivisionPunct:
        case JavaScriptTags.AdditionPunct:
        case JavaScriptTags.SubtractionPunct:
        case JavaScriptTags.BitwiseAndPunct:
        case JavaScriptTags.BitwiseOrPunct:
        case JavaScriptTags.BitwiseXorPunct:
        case JavaScriptTags.EqualsPunct:
        case JavaScriptTags.NotEqualsPunct:
        case JavaScriptTags.StrictEqualsPunct:
        case JavaScriptTags.NotStrictEqualsPunct:
        case JavaScriptTags.GreaterThanPunct:
        case JavaScriptTags.LessThanPunct:
        case JavaScriptTags.GreaterThanOrEqualsPunct:
        case JavaScriptTags.LessThanOrEqualsPunct:
        case JavaScriptTags.ModulusPunct:
        case JavaScriptTags.MultiplicationAssignPunct:
          return this.GetSpacesBeforeInfixOperator(node, operationContext);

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
        case JavaScriptTags.EqualPunct:
        case JavaScriptTags.MultiplicationPunct:
        case JavaScriptTags.DivisionPunct:
        case JavaScriptTags.AdditionPunct:
        case JavaScriptTags.SubtractionPunct:
        case JavaScriptTags.BitwiseAndPunct:
        case JavaScriptTags.BitwiseOrPunct:
        case JavaScriptTags.BitwiseXorPunct:
        case JavaScriptTags.EqualsPunct:
        case JavaScriptTags.NotEqualsPunct:
        case JavaScriptTags.StrictEqualsPunct:
        case JavaScriptTags.NotStrictEqualsPunct:
        case JavaScriptTags.GreaterThanPunct:
        case JavaScriptTags.LessThanPunct:
        case JavaScriptTags.GreaterThanOrEqualsPunct:
        case JavaScriptTags.LessThanOrEqualsPunct:
        case JavaScriptTags.ModulusPunct:
        case JavaScriptTags.MultiplicationAssignPunct:
          return this.GetSpacesAfterInfixOperator(node, operationContext);

        default:
          break;
      }

      return null;
    }

    private uint? GetSpacesBeforeInfixOperator(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
    {
      return operationContext.Settings.Spacing.BinaryOperatorSpace ? 1u : 0u;
    }

    private uint? GetSpacesAfterInfixOperator(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
    {
      return operationContext.Settings.Spacing.BinaryOperatorSpace ? 1u : 0u;
    }
  }
}
