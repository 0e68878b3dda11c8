/*
 * Code-behind for the grid that lists extension backups; it only loads its markup.
 */
using System.Windows.Controls;

namespace Telerik.JustCode.CloudSync.Options
{
	public partial class JustCodeBackupSettingsSyncControl : UserControl
	{
		public JustCodeBackupSettingsSyncControl()
		{
			this.InitializeComponent();
		}
	}
}
