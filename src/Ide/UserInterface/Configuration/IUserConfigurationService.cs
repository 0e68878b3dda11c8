using Telerik.JustCode.UserInterface.Configuration.UI;

namespace Telerik.JustCode.UserInterface.Configuration
{
    /// <summary>
    /// The pages of the user options dialog, and the dialog itself.
    /// </summary>
    public interface IUserConfigurationService
    {
        /// <summary>
        /// Shows the options dialog with the page of <paramref name="pageKey"/> selected (the first page when
        /// there is none of that key).
        /// </summary>
        void ShowConfigurationDialog(string pageKey);

        void RegisterUserConfigurationPage(IConfigurationPageDescriptor descriptor);
    }
}
