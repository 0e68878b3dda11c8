/*
 * Dialog view for picking IDE settings groups; its Width and Height become the host's default
 * size.
 */
using System.Windows.Controls;
using System.Drawing;
using Telerik.JustCode.UserInterface.Dialogs;

namespace Telerik.JustCode.CloudSync.UI
{
	public partial class ImportExportSettingsView : HostedViewUserControl
	{
		public ImportExportSettingsView()
		{
			this.InitializeComponent();
		}

		public override Size DefaultSize
		{
			get
			{
				// The int casts drop fractions, so a width of 410.7 becomes 410.
				return new Size((int)this.Width, (int)this.Height);
			}
		}
	}
}
