/*
 * Registers the structural highlighting page with the user configuration service when MEF loads
 * this exported provider. The page is built lazily by a factory that, for each dialog, pairs a new
 * view with a view model reading that dialog's settings. Its key is the same one the view models
 * pass when registering modified options, and the page sits under the visual features page.
 */
using Telerik.JustCode.StructuralHighlighting.Options;
using Telerik.JustCode.UserInterface.Common;
using Telerik.JustCode.UserInterface.Configuration;
using Telerik.JustCode.UserInterface.Configuration.UI;
using System.ComponentModel.Composition;

namespace Telerik.JustCode.StructuralHighlighting.Options
{
	[Export(typeof(ISettingDescriptorsProvider))]
	public class StructuralHighlightingSettingDescriptorsProvider : ISettingDescriptorsProvider
	{
		public void RegisterSettings(IUserConfigurationService globalConfigurationService, ISharedConfigurationService sharedConfigurationService)
		{
			var contructor = new System.Func<IConfigurationDialog, IConfigurationPage>(configurationDialog =>
			{
				var view = new StructuralHighlightingSettingsView();
				var model = new StructuralHighlightingSettingsViewModel(configurationDialog);
				view.Model = model;
				return view;
			});

			var descriptor = new ConfigurationPageDescriptor(contructor)
			{
				PageKey = "StructuralHighlightingSettings",
				PageName = "Structural Highlighting",
				PagePriority = 100,
				ParentPageKey = "VisualFeaturesSettings",
			};

			globalConfigurationService.RegisterUserConfigurationPage(descriptor);
		}
	}
}
