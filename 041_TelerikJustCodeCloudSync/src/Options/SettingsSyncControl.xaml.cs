/*
 * Code-behind for the sync options control; it only loads its XAML.
 */
using System.Windows.Controls;
namespace Telerik.JustCode.CloudSync.Options
{
    /// <summary>
    /// Interaction logic for SettingsSyncControl.xaml
    /// </summary>
    public partial class SettingsSyncControl : UserControl
    {
        #region Constructors
        public SettingsSyncControl()
        {
            InitializeComponent();
        }
        #endregion
    }
}
