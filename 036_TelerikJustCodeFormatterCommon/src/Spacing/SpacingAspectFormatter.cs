/*
 * Sets the number of spaces on each side of every direct child of a segment node to what an
 * ISpacingProvider requires, using an ISpacingHelper to measure what is already there. A run that
 * differs in length or holds any tab is replaced by exactly the required count of spaces.
 * Whitespace at the start or end of a line is left alone, so indentation and line endings are not
 * touched.
 */
using System.Text;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.Formatter.Common.Spacing
{
    public class SpacingAspectFormatter<TSettings>
        where TSettings : ISharedSettingObject
    {
        private readonly ISpacingProvider<TSettings> spaceProvider;
        private readonly ISpacingHelper<TSettings> spacesHelper;

        public SpacingAspectFormatter(ISpacingProvider<TSettings> spaceProvider, ISpacingHelper<TSettings> spacesHelper)
        {
            this.spaceProvider = spaceProvider;
            this.spacesHelper = spacesHelper;
        }

        public void Format(Node segmentNode, FormatOperationContext<TSettings> operationContext)
        {
            // Only direct children are visited; deeper nodes are not reached by this call.
            foreach (var child in operationContext.Ast.GetChildNodes(segmentNode))
            {
                Space(child, operationContext);
            }
        }

        public void Space(Node node, FormatOperationContext<TSettings> operationContext)
        {
            // Nodes without text are skipped, as there is nothing to measure around them.
            if (!operationContext.Ast.DoesTextuallyExist(node, true))
            {
                return;
            }
            // A null requirement from the provider leaves that side as it is.
            uint? spacesBefore = spaceProvider.GetRequiredSpacesBefore(node, operationContext);
            if (spacesBefore.HasValue)
            {
                this.SpaceBefore(node, spacesBefore.Value, operationContext);
            }

            uint? spacesAfter = spaceProvider.GetRequiredSpacesAfter(node, operationContext);
            if (spacesAfter.HasValue)
            {
                this.SpaceAfter(node, spacesAfter.Value, operationContext);
            }
        }

        private void SpaceBefore(Node childnode, uint requiredSpacesBefore, FormatOperationContext<TSettings> operationContext)
        {
            if (this.spacesHelper.IsFirstNodeOnLine(childnode, operationContext))
            {
                return;
            }

            bool hasTabs = false;
            uint foundSpacesBefore = this.spacesHelper.InferSpacesBefore(childnode, operationContext, out hasTabs);
            if (foundSpacesBefore != requiredSpacesBefore || hasTabs)
            {
                // Example: a tab and a space before the node with 1 required give a found count of
                // 2 and hasTabs, so the two characters ending at the node's start are replaced by
                // one space; each tab counts as one column here.
                string spaces = CreateSpacesString((int)requiredSpacesBefore);
                Location nodeStartLocation = operationContext.ModificationsMaintainer.GetStartLocation(operationContext.Ast, childnode);
                Location startLocation = new Location(nodeStartLocation.Line, (int)(nodeStartLocation.Column - foundSpacesBefore));
                operationContext.ModificationsMaintainer.ReplaceText(startLocation, nodeStartLocation, spaces);
            }
        }

        private void SpaceAfter(Node childnode, uint requiredSpacesAfter, FormatOperationContext<TSettings> operationContext)
        {
            if (this.spacesHelper.IsLastNodeOnLine(childnode, operationContext))
            {
                return;
            }

            bool hasTabs = false;
            uint spacesAfter = this.spacesHelper.InferSpacesAfter(childnode, operationContext, out hasTabs);
            if (spacesAfter != requiredSpacesAfter || hasTabs)
            {
                string spaces = CreateSpacesString((int)requiredSpacesAfter);
                Location nodeEndLocation = operationContext.ModificationsMaintainer.GetEndLocation(operationContext.Ast, childnode);
                // The run after the node ends at its end column plus the found count; end column 8
                // with two spaces found replaces columns 8 to 10.
                Location endLocation = new Location(nodeEndLocation.Line, (int)(nodeEndLocation.Column + spacesAfter));
                operationContext.ModificationsMaintainer.ReplaceText(nodeEndLocation, endLocation, spaces);
            }
        }

        /// <summary>
        /// Zero gives an empty string, so a run between two nodes can be removed entirely.
        /// </summary>
        private string CreateSpacesString(int spacesCount)
        {
            if (spacesCount == 0)
            {
                return string.Empty;
            }
            if (spacesCount == 1)
            {
                return " ";
            }
            StringBuilder builder = new StringBuilder();
            builder.Append(' ', spacesCount);
            return builder.ToString();
        }
    }
}
