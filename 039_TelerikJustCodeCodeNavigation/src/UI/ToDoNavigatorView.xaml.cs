/*
 * Binds the navigator view model as the control's DataContext, hands its location filters to the
 * embedded filter view, and forwards navigation requests from the results list to the view model.
 */
using System.Windows.Controls;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.CodeNavigation.UI
{
    /// <summary>
    /// Interaction logic for ToDoNavigatorView.xaml
    /// </summary>
    public partial class ToDoNavigatorView : UserControl
    {
        public ToDoNavigatorView(ToDoNavigatorViewModel model)
        {
            InitializeComponent();

            this.Model = model;
        }

        #region Properties

        internal ToDoNavigatorViewModel Model
        {
            get { return this.DataContext as ToDoNavigatorViewModel; }
            // The value must not be null, because its LocationFiltersViewModel is read right after
            // it is assigned.
            set
            {
                this.DataContext = value;
                this.itemsFilterView.ViewModel = value.LocationFiltersViewModel;
            }
        }

        #endregion Properties

        #region Event handles

        /// <summary>
        /// The keep-focus flag is passed through unchanged.
        /// </summary>
        private void FindResultsView_NavigateToNode(object sender, ModuleUserInterfaceComponentsHelpers.FindResultsHelpers.NavigateEventArgs e)
        {
            Model.Goto(e.SourceEntity, e.KeepFocus);
        }

        #endregion Event handles
    }
}
