using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Spacing
{
  internal class JavaScriptSpacesHelper : ISpacingHelper<JavaScriptCodeStyleSettings>
  {
    /// <summary>
    /// Determines the number of spaces before the specified node
    /// </summary>
    /// <param name="node">The node.</param>
    /// <param name="operationContext">The operation context.</param>
    /// <param name="hasTabs">if set to <c>true</c> there are tabs before the node.</param>
    /// <returns>
    ///   Number of spaces before the first node on the line. There might be tabs before some nodes and then count tabs and spaces
    /// </returns>
    public uint InferSpacesBefore(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, out bool hasTabs)
    {
      return SpacingHelper<JavaScriptCodeStyleSettings>.InferSpacesBefore(node, operationContext, out hasTabs);
    }

    /// <summary>
    /// Determines the number of spaces after the specified node
    /// </summary>
    /// <param name="node">The node</param>
    /// <param name="operationContext">The operation context.</param>
    /// <param name="hasTabs">if set to <c>true</c> there are tabs after the node.</param>
    /// <returns>
    /// Number of spaces before after node. There might be tabs after some nodes and then count tabs and spaces
    /// </returns>
    public uint InferSpacesAfter(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, out bool hasTabs)
    {
      return SpacingHelper<JavaScriptCodeStyleSettings>.InferSpacesAfter(node, operationContext, out hasTabs);
    }

    /// <summary>
    /// Determines whether the specified node is first on line.
    /// </summary>
    /// <param name="node">The node.</param>
    /// <param name="operationContext">The operation context.</param>
    /// <returns>
    ///   <c>true</c> if the specified node is first on line; otherwise, <c>false</c>.
    /// </returns>
    public bool IsFirstNodeOnLine(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
    {
      return SpacingHelper<JavaScriptCodeStyleSettings>.IsFirstNodeOnLine(node, operationContext);
    }

    /// <summary>
    /// Determines whether the specified node is the last one on line
    /// </summary>
    /// <param name="node">The node.</param>
    /// <param name="operationContext">The operation context.</param>
    /// <returns>
    ///   <c>true</c> if the specified node is last on line; otherwise, <c>false</c>.
    /// </returns>
    public bool IsLastNodeOnLine(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
    {
      return SpacingHelper<JavaScriptCodeStyleSettings>.IsLastNodeOnLine(node, operationContext);
    }
  }
}
