/*
 * Code-behind for the backup management page. It reloads the backup list from the cloud each time
 * the page becomes visible, by running the model's load command. Otherwise it only exposes its
 * DataContext as the typed Model and itself as the hosted control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Telerik.JustCode.UserInterface.Configuration.UI;

namespace Telerik.JustCode.CloudSync.Options
{
    /// <summary>
    /// Interaction logic for ManageBackupSettingsView.xaml
    /// </summary>
    internal partial class ManageBackupSettingsView : UserControl, IConfigurationPage
    {
        public ManageBackupSettingsView()
        {
            InitializeComponent();
            this.IsVisibleChanged += (o, e) => 
                                                {
                                                    // NewValue is the boxed new IsVisible value, so only
                                                    // a change from hidden to shown starts a load. Model
                                                    // must be set before the page is first shown, or
                                                    // this line throws.
                                                    if ((bool) e.NewValue)
                                                    {
                                                        Model.LoadBackupSettingsCommand.Execute(null) ;
                                                    }
                                                } ;
        }

        #region IConfigurationPage Members

        public ManageBackupSettingsViewModel Model
        {
            get { return (ManageBackupSettingsViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }

        System.Windows.Controls.Control IConfigurationPage.UIControl
        {
            get { return this; }
        }
        #endregion
    }
}
