/*
 * Holds the state the options page binds to: the tree of option nodes, separate lists for
 * reordering, using directives, naming rules and XML elements, the acronym editor, static labels
 * and the code font. It keeps at most one option selected at a time. WireEvents walks the tree and
 * subscribes every option node to IsSelectedChanged. When an option becomes selected, the handler
 * deselects the option that was selected before and records the new one in SelectedOption. Before
 * any real selection, SelectedOption holds a placeholder option, so the view has something to bind
 * to from the start.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Telerik.JustCode.CodeSytleSettingsUI;
using Telerik.JustCode.CodeStyleSettings.Csharp;
using Telerik.JustCode.CodeSytleSettingsUI.BlankLines;
using Telerik.JustCode.Common;
using Telerik.JustCode.Common.Visual;
using Telerik.JustCode.ComponentModel;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Options;
using Telerik.Windows.Controls;
using System.Windows.Media;
using Telerik.JustCode.Settings.Extensions;
using Telerik.JustCode.CodeStyleSettings.Javascript;
using Telerik.JustCode.CodeStyleSettings.Css;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.LanguageServices;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CodeStyleSettings;
using Telerik.JustCode.UserInterface.Configuration;

namespace Telerik.JustCode.Formatter.Configuration
{
    /// <summary>
    /// Represents the formatter options in a tree view.
    /// </summary>
    public class CodeStylesViewModel : INotifyPropertyChanged
    {
        ObservableCollection<NodeViewModel> nodes = new ObservableCollection<NodeViewModel>();
        readonly ObservableCollection<object> reorderingOptions = new ObservableCollection<object>();
        readonly ObservableCollection<object> usingDirectivesOptions = new ObservableCollection<object>();
        readonly ObservableCollection<object> namingRulesOptions = new ObservableCollection<object>();
        readonly ObservableCollection<object> xmlElementsOptions = new ObservableCollection<object>();
        AllowedAcronymsOptionViewModel allowedAcronymsViewModel;
        FontFamily codeFontFamily;
        readonly ObservableCollection<StaticLabelViewModel> staticLabels = new ObservableCollection<StaticLabelViewModel>();
        CodeStyleOptionViewModel selectedOption;

        public CodeStylesViewModel(bool provideCodePreviews)
        {
            // The placeholder means the first real selection also runs through the deselect step,
            // which clears the placeholder's IsSelected.
            selectedOption = new DummyCodeStyleOptionViewModel(provideCodePreviews);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Subscribes to the IsSelectedChanged event to lock one option selection at the same time
        /// </summary>
        public void WireEvents()
        {
            WireEvents(nodes);
        }

        void WireEvents(IEnumerable<NodeViewModel> nodes)
        {
            if (nodes != null)
            {
                foreach (var node in nodes)
                {
                    // Option nodes are subscribed, and their Children are not walked. Other nodes
                    // are treated as groups, and the walk continues into their children.
                    var option = node as CodeStyleOptionViewModel;
                    if (option != null)
                    {
                        option.IsSelectedChanged += IsSelectedChangedHandler;
                    }
                    else
                    {
                        WireEvents(node.Children);
                    }
                }
            }
        }

        void IsSelectedChangedHandler(object sender, EventArgs e)
        {
            var option = sender as CodeStyleOptionViewModel;
            // Only a change to selected is acted on. Deselecting the previous option raises its
            // own event with IsSelected false, which returns here at once, so the handlers do not
            // call each other in a loop.
            if (option != null && option.IsSelected)
            {
                if (selectedOption != null && selectedOption != option)
                {
                    selectedOption.IsSelected = false;
                }
                SelectedOption = option;
            }
        }

        /// <summary>
        /// Nodes of the tree.
        /// </summary>
        public ObservableCollection<NodeViewModel> Nodes
        {
            get
            {
                return nodes;
            }
            set
            {
                // Compared by reference: assigning a new collection raises the change, but adding
                // items to the current one does not. A new collection also needs WireEvents again.
                if (this.nodes != value)
                {
                    this.nodes = value;
                    OnPropertyChanged("Nodes");
                }
            }
        }

        public CodeStyleOptionViewModel SelectedOption
        {
            get { return selectedOption; }
            set
            {
                if (selectedOption != value)
                {
                    selectedOption = value;
                    OnPropertyChanged("SelectedOption");
                }
            }
        }

        public FontFamily CodeFontFamily
        {
            get { return codeFontFamily; }
            set
            {
                if (codeFontFamily != value)
                {
                    codeFontFamily = value;
                    OnPropertyChanged("CodeFontFamily");
                }
            }
        }

        /// <summary>
        /// This and the other Has properties are worked out from the list counts each time they are
        /// read, and no change notice is raised for them in this class.
        /// </summary>
        public bool HasStaticLabels { get { return staticLabels.Count > 0; } }

        public ObservableCollection<StaticLabelViewModel> StaticLabels
        {
            get { return staticLabels; }
        }

        public bool HasOrdering { get { return reorderingOptions.Count > 0; } }

        public ObservableCollection<object> ReorderingOptions { get { return reorderingOptions; } }

        public ObservableCollection<object> UsingDirectivesOptions { get { return usingDirectivesOptions; } }

        public bool HasUsingDirectivesOptions { get { return usingDirectivesOptions.Count > 0; } }

        public ObservableCollection<object> NamingRulesOptions { get { return namingRulesOptions; } }

        public bool HasNamingRulesOptions { get { return namingRulesOptions.Count > 0; } }

        public AllowedAcronymsOptionViewModel AllowedAcronymsViewModel
        {
            get
            {
                return this.allowedAcronymsViewModel;
            }

            set
            {
                // Always raises the change, even when the same view model is assigned again.
                this.allowedAcronymsViewModel = value;
                OnPropertyChanged("AllowedAcronymsViewModel");
            }
        }

        public ObservableCollection<object> XmlElementsOptions { get { return xmlElementsOptions; } }

        public bool HasXmlElementsOptions { get { return xmlElementsOptions.Count > 0; } }

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
