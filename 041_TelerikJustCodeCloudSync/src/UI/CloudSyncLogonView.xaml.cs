/*
 * Sign-in page that returns a NetworkCredential when it finishes and lets its host dialog show a
 * status line in place of its plain title. It holds two data contexts: its own holds the logon
 * view model, and the embedded login control holds the login view model. The status text and color
 * are chosen from the logon view model's previous result, so ViewModel must be set before the host
 * reads them.
 */
using Telerik.JustCode.Common;
using System.Windows.Controls;
using System.Windows.Media;
using System.Net;
using Telerik.JustCode.Services;
using Telerik.JustCode.UserInterface.Dialogs;
using Telerik.JustCode.UserInterface.Theme;
using Telerik.JustCode.CloudSync.Interface.Data;
using System.Windows;
using System.Windows.Navigation;
using Telerik.JustCode.Settings;
using Telerik.JustCode.BaseClassLibraryExtensions;

namespace Telerik.JustCode.CloudSync.UI
{
    public partial class CloudSyncLogonView : PageFunction<NetworkCredential>, ICloudSyncLogonView, ICustomTitlePage, IHostedView
    {
        public CloudSyncLogonView()
        {
            this.InitializeComponent();
        }

        public IWindow Window { get; set; }
        
        public System.Drawing.Size DefaultSize
        {
            // The size is the page's own Width and Height truncated to whole numbers, so 400.6 by
            // 300 gives 400 by 300; both must be set explicitly.
            get { return new System.Drawing.Size((int)this.Width, (int)this.Height); }
        }

        public UIElement FocusedElement
        {
            get { return null; }
        }

        public TelerikLoginViewModel TelerikLoginViewModel
        {
            get { return (TelerikLoginViewModel)loginControl.DataContext; }
            set { loginControl.DataContext = value; }
        }

        public CloudSyncLogonViewModel ViewModel
        {
            get { return (CloudSyncLogonViewModel)DataContext; }
            set { DataContext = value; }
        }
        #region ICustomTitle
        public Brush CustomTitleColor
        {
            get
            {
                // Successful, which is also what a missing previous result reads as, gives the
                // marker color; invalid credentials and every other result give the validation
                // color.
                if (ViewModel.PreviousLogonResult == OperationResult.Successful)
                {
                    return new SolidColorBrush(ThemeColors.PaletteInstance.MarkerColor);
                }
                else
                    return new SolidColorBrush(ThemeColors.PaletteInstance.ValidationColor);
            }
        }

        public string CustomTitle
        {
            get
            {
                if (ViewModel.PreviousLogonResult == OperationResult.Successful)
                {
                    return Title;
                }
                else if (ViewModel.PreviousLogonResult == OperationResult.InvalidCredentials)
                {
                    return "Invalid email or password.";
                }
                else if (ViewModel.PreviousLogonResult == OperationResult.UnknownError)
                {
                    return "Error occurred while trying to log in!";
                }
                else
                    return string.Empty;
            }
        }
        #endregion              
    }
}
