/*
 * Shows the member-picking dialog when the engine hands over arrange data. The dialog opens with
 * the saved fluent-syntax choice, and if the user confirms, any change to that choice is saved
 * before the edited data goes back to the engine.
 */
namespace Telerik.JustCode.Integration.JustMock
{
	using System.ComponentModel.Composition;
	using System.Windows;

	using Telerik.JustCode.Services;
	using Telerik.JustCode.Settings;
	using Telerik.JustCode.UserInterface;
	using Telerik.JustCode.UserInterface.Dialogs;

	[Export(typeof(IUIModule))]
	public class ArrangeMockUI : ArrangeMockWidgetUIBase, IUIModule
	{
		[Import]
		public IApplicationService ApplicationService { get; set; }

		[Import]
		public ISettingsService SettingsService { get; set; }

		public void Initialize()
		{
		}

		protected override void ShowArrangeMock(ArrangeMockData data)
		{
			ArrangeMockSettings settings = this.SettingsService.Get<ArrangeMockSettings>();
			// The stored setting overrides whatever the incoming data carried, so the dialog opens
			// with the last remembered choice.
			data.UseFluentSyntax = settings.UseFluentSyntax.Value;

			WpfHostWindow<ArrangeMockView> dialog = new WpfHostWindow<ArrangeMockView>(this.ApplicationService.GetMainWindowHandle());
			dialog.DataContext = new ArrangeMockDataModel(data);

			dialog.Title = "Arrange Mock";
			dialog.WindowStyle = WindowStyle.ToolWindow;
			dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;

			dialog.MinHeight = 200;
			dialog.MinWidth = 350;
			// Caps the dialog at 70% of the primary screen; on a screen 1080 pixels high that is
			// 756 pixels.
			dialog.MaxHeight = SystemParameters.PrimaryScreenHeight * 0.7;
			dialog.MaxWidth = SystemParameters.PrimaryScreenWidth * 0.7;

			dialog.ShowDialog();

			// Closing by Cancel leaves Result false, so nothing is saved and the engine is never
			// continued.
			if (dialog.View.Result)
			{
				// The settings file is written only when the choice actually differs from the
				// stored one.
				if (data.UseFluentSyntax != settings.UseFluentSyntax.Value)
				{
					settings.UseFluentSyntax.Value = data.UseFluentSyntax;
					this.SettingsService.SaveSettings();
				}

				ContinueMockArrange(data);
			}
		}
	}
}
