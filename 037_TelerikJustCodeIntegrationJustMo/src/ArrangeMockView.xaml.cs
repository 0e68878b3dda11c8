/*
 * Code-behind for the dialog content. It installs the Space-key handler on the member grid,
 * records whether Finish was pressed, and makes the Arrange all box set every member to its own
 * checked state.
 */
namespace Telerik.JustCode.Integration.JustMock
{
	using System.Windows;
	using System.Windows.Controls;

	using Telerik.JustCode.Services;
	using Telerik.Windows.Controls;

	/// <summary>
	/// Interaction logic for ArrangeMockView.xaml
	/// </summary>
	public partial class ArrangeMockView : UserControl, IHostedView
	{
		public ArrangeMockView()
		{
			InitializeComponent();
			// This must follow InitializeComponent, because the grid field is assigned only there.
			this.MembersRadGridView.KeyboardCommandProvider = new ArrangeMockKeyboardCommandProvider(this.MembersRadGridView);
		}

		public IWindow Window { get; set; }

		public bool Result { get; private set; }

		public System.Drawing.Size DefaultSize
		{
			get { return new System.Drawing.Size((int)this.Width, (int)this.Height); }
		}

		public UIElement FocusedElement
		{
			get { return null; }
		}

		private void FinishButtonClick(object sender, RoutedEventArgs e)
		{
			// Result is set before closing, so the caller sees true once ShowDialog returns; any
			// other way of closing leaves it false.
			this.Result = true;
			this.Window.Close();
		}

		private void CheckBoxClick(object sender, RoutedEventArgs e)
		{
			var data = this.DataContext as ArrangeMockDataModel;
			var isChecked = this.arrangeAllCheckBox.IsChecked.GetValueOrDefault();

			foreach (var member in data.Members)
			{
				member.ShouldArrange = isChecked;
			}

		}
	}
}
