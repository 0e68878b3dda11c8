/*
 * Infers the number of new lines before and after a node for VB code by passing each call to the
 * shared generic NewLinesHelper with VB style settings. No VB-specific rule is added.
 */
using Telerik.JustCode.CodeStyleSettings.VB;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.Formatter.VB.CodeSegmentFormatters.AspectProviders.NewLines
{
    internal class VBNewLinesHelper 
        : INewLinesHelper<VBCodeStyleSettings>
    {
        public int InferNewLinesBefore(Node node, FormatOperationContext<VBCodeStyleSettings> operationContext)
        {
            return NewLinesHelper<VBCodeStyleSettings>.InferNewLinesBefore(node, operationContext);
        }

        public int InferNewLinesAfter(Node node, FormatOperationContext<VBCodeStyleSettings> operationContext)
        {
            return NewLinesHelper<VBCodeStyleSettings>.InferNewLinesAfter(node, operationContext);
        }
    }
}
