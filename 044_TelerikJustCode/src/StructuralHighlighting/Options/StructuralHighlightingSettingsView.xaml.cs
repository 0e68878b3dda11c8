/*
 * Keeps the line-type radio buttons and the preview image in step with the view model. Setting
 * Model assigns the DataContext and then checks the button for the stored line type. That raises
 * Checked, so the preview also loads for the initial value, and the LineType write that follows is
 * the same value and is ignored by the setter.
 */
using Telerik.JustCode.UserInterface.Configuration.UI;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using Telerik.JustCode.StructuralHighlighting;

namespace Telerik.JustCode.StructuralHighlighting.Options
{
	public partial class StructuralHighlightingSettingsView : UserControl, IConfigurationPage
	{
		public StructuralHighlightingSettingsView()
		{
			InitializeComponent();
		}

		private void SetSelectedLineType()
		{
			switch (Model.LineType)
			{
				case LineType.HorizontalVerticalLines:
					this.horizontalVerticalLinesRadioButton.IsChecked = true;
					break;
				case LineType.SingleVerticalLine:
					this.singleVerticalLineRadioButton.IsChecked = true;
					break;
				case LineType.DiagonalLines:
					this.diagonalLinesRadioButton.IsChecked = true;
					break;
			}
		}

		public StructuralHighlightingSettingsViewModel Model
		{
			get { return (StructuralHighlightingSettingsViewModel)DataContext; }
			set { this.DataContext = value; SetSelectedLineType(); }
		}

		public Control UIControl
		{
			get { return this; }
		}

		private void RadioButton_Checked(object sender, RoutedEventArgs e)
		{
			var radioButton = sender as RadioButton;
			if (radioButton != null)
			{
				// Tag holds a boxed LineType from the markup, and its name picks the preview
				// image. For example, DiagonalLines loads Options/Images/DiagonalLines.png from
				// this assembly.
				var lineType = (LineType)radioButton.Tag;

				var converter = new ImageSourceConverter();
				this.LineTypePreview.Source = (ImageSource)converter.ConvertFromString(string.Format("pack://application:,,,/Ide;component/Options/Images/{0}.png", lineType.ToString()));
				Model.LineType = lineType;
			}
		}
	}
}
