using Telerik.JustCode.UserInterface.Configuration.UI;

namespace Telerik.JustCode.UserInterface.Configuration
{
    /// <summary>
    /// The pages of settings that can also be shared with a solution.
    /// </summary>
    public interface ISharedConfigurationService
    {
        /// <summary>
        /// Registers a page; with <paramref name="showInUserConfiguration"/> the user options dialog shows it too.
        /// </summary>
        void RegisterConfigurationPage(IConfigurationPageDescriptor descriptor, bool showInUserConfiguration);
    }
}
