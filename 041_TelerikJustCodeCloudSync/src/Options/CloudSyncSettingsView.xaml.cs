/*
 * Code-behind for the general cloud sync page: it exposes its DataContext as a typed Model and
 * returns itself as the control the configuration dialog hosts.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Telerik.JustCode.UserInterface.Configuration.UI;

namespace Telerik.JustCode.CloudSync.Options
{
    /// <summary>
    /// Interaction logic for CloudSyncSettingsView.xaml
    /// </summary>
    internal partial class CloudSyncSettingsView : UserControl, IConfigurationPage
    {
        public CloudSyncSettingsView()
        {
            InitializeComponent();
        }

        #region IConfigurationPage Members

        public CloudSyncSettingsViewModel Model
        {
            // The cast throws if DataContext holds some other type; the options provider always
            // sets a CloudSyncSettingsViewModel here.
            get { return (CloudSyncSettingsViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }

        public System.Windows.Controls.Control UIControl
        {
            get { return this; }
        }
        #endregion
    }
}
