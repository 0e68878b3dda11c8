/*
 * Stand-in for the plain controls of the maker's WPF control suite, which is not available here.
 * Each derives from the plain WPF control it stands for.
 */
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadRadioButton : RadioButton
    {
    }

    public class RadButton : Button
    {
    }

    public class RadComboBox : ComboBox
    {
    }

    public class RadListBox : ListBox
    {
    }
}
