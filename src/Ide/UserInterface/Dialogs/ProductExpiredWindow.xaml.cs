using System.Windows;
using System.Windows.Controls;

namespace Telerik.JustCode.UserInterface.Dialogs
{
    /// <summary>
    /// The notice the package shows at startup when the trial check says the product has expired or
    /// will expire soon. It is shown in a borderless host window, so its own button closes that
    /// window.
    /// </summary>
    public partial class ProductExpiredWindow : UserControl
    {
        public ProductExpiredWindow()
        {
            InitializeComponent();
        }

        private void CloseClick(object sender, RoutedEventArgs e)
        {
            Window window = Window.GetWindow(this);
            if (window != null)
            {
                window.Close();
            }
        }
    }
}
