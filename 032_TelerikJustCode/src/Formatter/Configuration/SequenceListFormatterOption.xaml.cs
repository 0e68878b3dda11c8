/*
 * Code-behind for the sequence list view, which has no logic beyond loading its XAML; the data
 * context supplies the list and the move commands.
 */
using System.CodeDom.Compiler;
using System.Windows.Markup;

namespace Telerik.JustCode.Formatter.Configuration
{
    /// <summary>
    /// Interaction logic for SequenceListFormatterOptionView.xaml
    /// </summary>
    public partial class SequenceListFormatterOptionView : System.Windows.Controls.UserControl
    {
        public SequenceListFormatterOptionView()
        {
            InitializeComponent();
        }
    }
}
