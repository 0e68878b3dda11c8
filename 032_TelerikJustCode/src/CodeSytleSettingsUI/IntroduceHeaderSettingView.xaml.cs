/*
 * WPF user control that serves as its own configuration page, returning itself as the control the
 * dialog hosts.
 */
namespace Telerik.JustCode.CodeSytleSettingsUI
{
    using System.Windows.Controls;

    using Telerik.JustCode.UserInterface.Configuration.UI;

    public partial class IntroduceHeaderSettingView : UserControl, IConfigurationPage
    {
        public IntroduceHeaderSettingView()
        {
            this.InitializeComponent();
        }

        public Control UIControl
        {
            get
            {
                return this;
            }
        }
    }
}
