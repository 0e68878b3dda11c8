/*
 * Exposes the shared new-line inference for C# settings through INewLinesHelper. Each call is
 * passed unchanged to the static NewLinesHelper methods with the same node and context, and the
 * class holds no state of its own.
 */
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;

namespace Telerik.JustCode.Formatter.CSharp
{
    internal class CSharpNewLinesHelper : INewLinesHelper<CSharpCodeStyleSettings>
    {
        public int InferNewLinesBefore(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return NewLinesHelper<CSharpCodeStyleSettings>.InferNewLinesBefore(node, operationContext);
        }

        public int InferNewLinesAfter(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return NewLinesHelper<CSharpCodeStyleSettings>.InferNewLinesAfter(node, operationContext);
        }
    }
}
