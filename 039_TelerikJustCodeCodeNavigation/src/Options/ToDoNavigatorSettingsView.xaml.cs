using System.Windows.Controls;
using Telerik.JustCode.UserInterface.Configuration.UI;

namespace Telerik.JustCode.CodeNavigation.Options
{
    /// <summary>
    /// Interaction logic for ToDoNavigatorSettingsView.xaml
    /// </summary>
    public partial class ToDoNavigatorSettingsView : UserControl, IConfigurationPage
    {
        public ToDoNavigatorSettingsView()
        {
            InitializeComponent();
        }

        public Control UIControl
        {
            get
            {
                return this;
            }
        }

        public ToDoNavigatorSettingsViewModel Model
        {
            get
            {
                return (ToDoNavigatorSettingsViewModel)this.DataContext;
            }
            set
            {
                this.DataContext = value;
            }
        }
    }

}
