/*
 * Hosts the backup management page in the configuration dialog and serves as the page's own
 * control.
 */
using System.Windows.Controls;
using Telerik.JustCode.UserInterface.Configuration.UI;

namespace Telerik.JustCode.CloudSync.Options
{
	internal partial class ManageBackupSettingsView : UserControl, IConfigurationPage
	{
		public ManageBackupSettingsView()
		{
			this.InitializeComponent();
		}

		public ManageBackupSettingsViewModel Model
		{
			get
			{
				// The cast throws if DataContext holds another type, and yields null when it is
				// unset.
				return (ManageBackupSettingsViewModel)this.DataContext;
			}

			set
			{
				this.DataContext = value;
			}
		}

		public Control UIControl
		{
			get
			{
				return this;
			}
		}
	}
}
