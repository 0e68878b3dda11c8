/*
 * Result page that exposes its view model's status text and color as its custom title, so the host
 * dialog's status line shows the sync outcome. ViewModel must be set before the page is navigated
 * to, because the host reads these properties while navigating.
 */
using Telerik.JustCode.Common;
using System.Windows.Controls;
using System.Windows.Media;

namespace Telerik.JustCode.CloudSync.UI
{
    public partial class FinishedView : Page, ICustomTitlePage
    {
        public FinishedView()
        {
            InitializeComponent();
        }

        public FinishedViewModel ViewModel
        {
            get { return (FinishedViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }
        #region ICustomTitlePage
        public Brush CustomTitleColor
        {
            get
            {
                return ViewModel.TextColor;
            }
        }

        public string CustomTitle
        {
            get
            {
                return ViewModel.FinishedText;
            }
        }
        #endregion        
    }
}
