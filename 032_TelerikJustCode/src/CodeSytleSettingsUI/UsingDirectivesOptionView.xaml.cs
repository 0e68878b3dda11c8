/*
 * Edits a list of using-directive strings held in a code style option. The view model wraps each
 * stored entry in a UsingDirectiveViewModel inside an observable collection, then listens to that
 * collection so that added or removed rows are mirrored into the option's value. Every change,
 * including edits made inside a row, is passed as an action to AddRemoveModifiedOption. The two
 * subclasses only narrow the option type they accept.
 */
namespace Telerik.JustCode.CodeSytleSettingsUI
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;

    using Telerik.JustCode.CodeStyleSettings.Common;
    using Telerik.JustCode.CodeStyleSettings.General;
    using Telerik.JustCode.ComponentModel;
    using Telerik.JustCode.Formatter;
    using Telerik.JustCode.Formatter.Configuration;
    using Telerik.JustCode.Settings.Options;
    using Telerik.JustCode.UserInterface;
    using Telerik.JustCode.UserInterface.Configuration;
    using Telerik.Windows.Controls;

    public partial class UsingDirectivesOptionView : System.Windows.Controls.UserControl
    {
        public UsingDirectivesOptionView()
        {
            this.InitializeComponent();
        }
    }

    public class UsingDirectivesCodeStyleOptionViewModel : CodeStyleOptionViewModel<List<StringSettingsOption>>
    {
        ObservableCollection<UsingDirectiveViewModel> directives;

        public UsingDirectivesCodeStyleOptionViewModel(CodeStyleOptionUIMetadata codeStyleOption, ISettingsOption<List<StringSettingsOption>> option, IConfigurationDialog configurationDialog)
            : base(codeStyleOption, option, null, configurationDialog)
        {
            this.LoadDirectives();
        }

        public string Preview
        {
            get
            {
                return string.Empty;
            }
        }

        public ObservableCollection<UsingDirectiveViewModel> Directives
        {
            get
            {
                return this.directives;
            }
            set
            {
                this.directives = value;
                // Raises the change so that bindings to Directives pick up a replaced collection.
                this.OnPropertyChanged("Directives");
            }
        }

        private void LoadDirectives()
        {
            var directives = new List<UsingDirectiveViewModel>();
            // Value is the option's list of StringSettingsOption entries; each row gets a callback
            // that routes its own edits through AddRemoveModifiedOption.
            foreach (var directive in this.Value)
            {
                directives.Add(new UsingDirectiveViewModel(directive, x => this.AddRemoveModifiedOption(x)));
            }

            this.Directives = new ObservableCollection<UsingDirectiveViewModel>(directives);
            // The handler is attached only after the collection has been built from Value, so the
            // initial rows are not appended to Value a second time.
            this.Directives.CollectionChanged += this.DirectivesCollectionChanged;
        }

        private void DirectivesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Added rows get the same edit callback as loaded rows, and their wrappers are
            // appended to Value. The else branch removes the wrappers of deleted rows, and it runs
            // only when the event carries no new items.
            if (e.NewItems != null)
            {
                foreach (UsingDirectiveViewModel newItem in e.NewItems)
                {
                    newItem.DoOnChange = x => this.AddRemoveModifiedOption(x);
                    this.AddRemoveModifiedOption(() => this.Value.Add(newItem.UsingDirectiveWrapper));
                }
            }
            else if (e.OldItems != null)
            {
                foreach (UsingDirectiveViewModel deletedItem in e.OldItems)
                {
                    this.AddRemoveModifiedOption(() => this.Value.Remove(deletedItem.UsingDirectiveWrapper));
                }
            }
        }
    }

    public class UsingDirectivesToBeImportedCodeStyleOptionViewModel : UsingDirectivesCodeStyleOptionViewModel
    {
        public UsingDirectivesToBeImportedCodeStyleOptionViewModel(CodeStyleOptionUIMetadata codeStyleOption, UsingDirectivesToBeImportedCodeStyleOption option, IConfigurationDialog configurationDialog)
            : base(codeStyleOption, option, configurationDialog)
        {
        }
    }

    public class UsingDirectivesNotToBeRemovedCodeStyleOptionViewModel : UsingDirectivesCodeStyleOptionViewModel
    {
        public UsingDirectivesNotToBeRemovedCodeStyleOptionViewModel(CodeStyleOptionUIMetadata codeStyleOption, UsingDirectivesNotToBeRemovedCodeStyleOption option, IConfigurationDialog configurationDialog)
            : base(codeStyleOption, option, configurationDialog)
        {
        }
    }
}
