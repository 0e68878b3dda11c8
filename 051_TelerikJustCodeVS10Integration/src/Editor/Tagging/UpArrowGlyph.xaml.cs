/*
 * A WPF user control whose visuals come from its paired XAML markup.
 */
namespace Telerik.JustCode.VS10Integration.Editor.Tagging {

    /// <summary>
    /// UpArrowGlyph
    /// </summary>
    public partial class UpArrowGlyph : System.Windows.Controls.UserControl {

        public UpArrowGlyph() {
            // Builds the XAML-defined content; without this call the control displays nothing.
            InitializeComponent();
        }
    }
}
