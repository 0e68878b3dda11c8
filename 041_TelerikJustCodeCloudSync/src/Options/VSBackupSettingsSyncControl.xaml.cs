/*
 * Code-behind for the grid that lists IDE backups; it only loads its markup.
 */
using System.Windows.Controls;

namespace Telerik.JustCode.CloudSync.Options
{
	public partial class VSBackupSettingsSyncControl : UserControl
	{
		public VSBackupSettingsSyncControl()
		{
			this.InitializeComponent();
		}
	}
}
