/*
 * Reads the whitespace next to a node on its line and tells whether the node begins or ends that
 * line, for SpacingAspectFormatter. Spaces and tabs each count as one character, and any tab is
 * reported through hasTabs so the caller rewrites the run even when its length matches. Only the
 * node's start line is read, both before and after the node.
 */
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.Formatter.Common.Spacing
{
    public class SpacingHelper<TSettings>
        where TSettings : ISharedSettingObject
    {
        public static uint InferSpacesBefore(Node node, FormatOperationContext<TSettings> operationContext, out bool hasTabs)
        {
            hasTabs = false;
            uint spacesBefore = 0;

            CodeSpan nodeCodeSpan = operationContext.ModificationsMaintainer.GetCodeSpan(operationContext.Ast, node);
            // Text from column 1 up to the node's start; its trailing run of spaces and tabs is
            // counted backward.
            string contentBefore = operationContext.ModificationsMaintainer.GetContent(nodeCodeSpan.StartLine, 1, nodeCodeSpan.StartLine, nodeCodeSpan.StartColumn);
            for (int i = contentBefore.Length - 1; i >= 0; i--)
            {
                char currentChar = contentBefore[i];
                if (currentChar != ' ' && currentChar != '\t')
                {
                    break;
                }
                spacesBefore++;
                if (!hasTabs && currentChar == '\t')
                {
                    hasTabs = true;
                }
            }

            return spacesBefore;
        }

        public static uint InferSpacesAfter(Node node, FormatOperationContext<TSettings> operationContext, out bool hasTabs)
        {
            hasTabs = false;
            uint spacesAfter = 0;

            CodeSpan nodeCodeSpan = operationContext.ModificationsMaintainer.GetCodeSpan(operationContext.Ast, node);
            int lineContentLength = operationContext.ModificationsMaintainer.GetLineContent(nodeCodeSpan.StartLine).Length + 1;
            // A node ending at its line's end, column length + 1, has nothing after it, so 0.
            if (lineContentLength == nodeCodeSpan.EndColumn)
            {
                return 0;
            }
            string contentAfter = operationContext.ModificationsMaintainer.GetContent(nodeCodeSpan.StartLine, nodeCodeSpan.EndColumn, nodeCodeSpan.StartLine, lineContentLength);
            for (int i = 0; i < contentAfter.Length; i++)
            {
                char currentChar = contentAfter[i];
                if (currentChar != ' ' && currentChar != '\t')
                {
                    break;
                }
                spacesAfter++;
                if (!hasTabs && currentChar == '\t')
                {
                    hasTabs = true;
                }
            }

            return spacesAfter;
        }

        public static bool IsFirstNodeOnLine(Node node, FormatOperationContext<TSettings> operationContext)
        {
            CodeSpan nodeCodeSpan = operationContext.ModificationsMaintainer.GetCodeSpan(operationContext.Ast, node);
            string contentBefore = operationContext.ModificationsMaintainer.GetContent(nodeCodeSpan.StartLine, 1, nodeCodeSpan.StartLine, nodeCodeSpan.StartColumn);
            int i = contentBefore.Length - 1;
            for (; i >= 0; i--)
            {
                char currentChar = contentBefore[i];
                // True when the text in front of the node is empty or holds only spaces, tabs and
                // \n.
                if (currentChar != ' ' && currentChar != '\t' && currentChar != '\n')
                {
                    break;
                }
            }
            if (i < 0)
            {
                return true;
            }
            return false;
        }

        public static bool IsLastNodeOnLine(Node node, FormatOperationContext<TSettings> operationContext)
        {
            CodeSpan nodeCodeSpan = operationContext.ModificationsMaintainer.GetCodeSpan(operationContext.Ast, node);
            int lineContentLength = operationContext.ModificationsMaintainer.GetLineContent(nodeCodeSpan.StartLine).Length + 1;
            if (lineContentLength == nodeCodeSpan.EndColumn)
            {
                return true;
            }

            string contentAfter = operationContext.ModificationsMaintainer.GetContent(nodeCodeSpan.StartLine, nodeCodeSpan.EndColumn, nodeCodeSpan.StartLine, lineContentLength);
            // True when the node reaches the line's end or what follows is empty or starts with
            // \n; trailing spaces after the node alone give false.
            if (contentAfter.Length == 0 || contentAfter.StartsWith("\n"))
            {
                return true;
            }
            return false;
        }
    }
}
