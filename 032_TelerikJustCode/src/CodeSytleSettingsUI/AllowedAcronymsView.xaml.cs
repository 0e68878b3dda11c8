/*
 * Builds the user control from its markup, which holds one text box named AllowedAcronymsBox.
 */
using System.Windows.Controls;

namespace Telerik.JustCode.CodeSytleSettingsUI
{
	public partial class AllowedAcronymsView : UserControl
	{
		public AllowedAcronymsView()
		{
			this.InitializeComponent();
		}
	}
}
