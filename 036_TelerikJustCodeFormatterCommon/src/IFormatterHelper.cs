/*
 * Gives formatting passes the edits they share: wrapping or unwrapping two nodes, adding a count
 * of empty lines between them, and joining one line onto another, along with the indentation unit
 * size.
 */
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.Formatter.Common
{
    public interface IFormatterHelper<TSettings> where TSettings : ISharedSettingObject
    {
        ushort IndentationSize { get; }

        bool WrapNodes(Node node1, Node node2, FormatOperationContext<TSettings> operationContext);

        void UnwrapNodes(Node node1, Node node2, FormatOperationContext<TSettings> operationContext);

        void AddEmptyLines(Node node1, Node node2, FormatOperationContext<TSettings> operationContext, uint linesCount);

        void TryUnWrapLine(int line, int destinationLine, FormatOperationContext<TSettings> operationContext, bool insertSpaceAfterUnWrap);
    }
}
