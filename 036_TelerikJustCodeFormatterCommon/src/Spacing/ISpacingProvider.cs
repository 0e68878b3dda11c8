/*
 * Gives the number of spaces a language's settings require before or after a node; the result is
 * nullable, so a provider can return no count.
 */
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.Formatter.Common.Spacing
{
    public interface ISpacingProvider<TSettings> where TSettings : ISharedSettingObject
    {
        uint? GetRequiredSpacesBefore(Node node, FormatOperationContext<TSettings> operationContext);

        uint? GetRequiredSpacesAfter(Node node, FormatOperationContext<TSettings> operationContext);
    }
}
