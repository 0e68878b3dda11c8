/*
 * Code-behind that only loads the control for the XML element options defined in XAML.
 */
using System.Windows.Controls;

namespace Telerik.JustCode.CodeSytleSettingsUI
{
    public partial class XmlElementsOptionView : UserControl
    {
        public XmlElementsOptionView()
        {
            this.InitializeComponent();
        }
    }
}
