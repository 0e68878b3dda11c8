using System;
using System.ComponentModel.Composition;
using Telerik.JustCode.UserInterface.Configuration;
using Telerik.JustCode.UserInterface.Configuration.UI;

namespace Telerik.JustCode.CodeNavigation.Options
{
    [Export(typeof(ISettingDescriptorsProvider))]
    public class ToDoNavigatorSettingsProvider : ISettingDescriptorsProvider
    {
        public void RegisterSettings(IUserConfigurationService globalConfigurationService, ISharedConfigurationService sharedConfigurationService)
        {
            Func<IConfigurationDialog, IConfigurationPage> creatorForGlobalSettings = (configurationDialog) =>
            {
                var view = new ToDoNavigatorSettingsView();
                var viewModel = new ToDoNavigatorSettingsViewModel(configurationDialog);
                view.Model = viewModel;
                return view;
            };
            var settings = new ConfigurationPageDescriptor(creatorForGlobalSettings)
            {
                PageKey = "ToDoNavigatorSettings",
                PageName = "ToDo Navigator",
                PagePriority = 450
            };

            globalConfigurationService.RegisterUserConfigurationPage(settings);
        }
    }
}
