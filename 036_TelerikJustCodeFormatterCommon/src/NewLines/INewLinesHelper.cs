/*
 * Infers how many line breaks come before or after a node, as an int, for the language settings in
 * the given context.
 */
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.Formatter.Common.NewLines
{
    public interface INewLinesHelper<TSettings> where TSettings : ISharedSettingObject
    {
        int InferNewLinesBefore(Node node, FormatOperationContext<TSettings> operationContext);

        int InferNewLinesAfter(Node node, FormatOperationContext<TSettings> operationContext);
    }
}
