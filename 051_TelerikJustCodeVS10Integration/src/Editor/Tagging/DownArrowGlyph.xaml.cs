/*
 * Code-behind for the DownArrowGlyph user control, whose XAML markup is empty; the constructor
 * only loads that markup.
 */
using System.Windows.Controls;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    /// <summary>
    /// Interaction logic for DownArrowGlyph.xaml
    /// </summary>
    public partial class DownArrowGlyph : UserControl
    {
        public DownArrowGlyph()
        {
            InitializeComponent();
        }
    }
}
