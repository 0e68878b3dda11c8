using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.Common;
using Telerik.JustCode.Services;
using Telerik.JustCode.UserInterface.Configuration.UI;

namespace Telerik.JustCode.UserInterface.Configuration
{
    /// <summary>
    /// Keeps the pages that the parts register and shows the user options dialog with them. The application
    /// core creates it and has each ISettingDescriptorsProvider register its pages.
    /// </summary>
    public class UserConfigurationService : IUserConfigurationService, ISharedConfigurationService
    {
        private readonly List<IConfigurationPageDescriptor> userPages = new List<IConfigurationPageDescriptor>();
        private readonly List<IConfigurationPageDescriptor> sharedPages = new List<IConfigurationPageDescriptor>();
        private readonly IJustCodeServiceContainer serviceContainer;

        public UserConfigurationService(IJustCodeServiceContainer serviceContainer)
        {
            this.serviceContainer = serviceContainer;
        }

        /// <summary>
        /// The pages of the user options dialog, a page of a key once (the last registered).
        /// </summary>
        public IList<IConfigurationPageDescriptor> UserPages
        {
            get { return this.userPages; }
        }

        /// <summary>
        /// The pages of the settings that can be shared with a solution.
        /// </summary>
        public IList<IConfigurationPageDescriptor> SharedPages
        {
            get { return this.sharedPages; }
        }

        /// <summary>
        /// Has each provider register its pages; one that cannot be created or fails is logged and left out.
        /// </summary>
        public void RegisterProviders(IEnumerable<System.Lazy<ISettingDescriptorsProvider>> providers)
        {
            foreach (System.Lazy<ISettingDescriptorsProvider> provider in providers)
            {
                try
                {
                    provider.Value.RegisterSettings(this, this);
                }
                catch (System.Exception ex)
                {
                    Logger.LogException(ex);
                }
            }
        }

        public void RegisterUserConfigurationPage(IConfigurationPageDescriptor descriptor)
        {
            Register(this.userPages, descriptor);
        }

        public void RegisterConfigurationPage(IConfigurationPageDescriptor descriptor, bool showInUserConfiguration)
        {
            Register(this.sharedPages, descriptor);
            if (showInUserConfiguration)
            {
                Register(this.userPages, descriptor);
            }
        }

        public void ShowConfigurationDialog(string pageKey)
        {
            var dialog = new ConfigurationDialog(this.serviceContainer);
            new ConfigurationWindow(dialog, this.userPages, pageKey).ShowDialog();
        }

        private static void Register(List<IConfigurationPageDescriptor> pages, IConfigurationPageDescriptor descriptor)
        {
            pages.RemoveAll(page => page.PageKey == descriptor.PageKey);
            pages.Add(descriptor);
        }
    }
}
