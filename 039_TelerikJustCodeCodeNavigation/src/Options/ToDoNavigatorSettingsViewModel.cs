using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telerik.JustCode.BaseClassLibraryExtensions;
using Telerik.JustCode.CodeNavigation.Data;
using Telerik.JustCode.UserInterface.Configuration;
using Telerik.JustCode.ComponentModel;

namespace Telerik.JustCode.CodeNavigation.Options
{
    public class ToDoNavigatorSettingsViewModel : ViewModelBase
    {
        private readonly ToDoItemPatternSettings toDoItemPatternSettings;
        private readonly IConfigurationDialog configurationDialog;
        private ObservableCollection<ToDoItemPatternViewModel> toDoItemPatterns;
        private ToDoItemPatternViewModel selectedItem;

        public DelegateCommand CreateNewCommand { get; set; }
        public DelegateCommand DeleteCommand { get; set; }
        public DelegateCommand CloneCommand { get; set; }

        public ToDoNavigatorSettingsViewModel(IConfigurationDialog configurationDialog)
        {
            this.configurationDialog = configurationDialog;
            this.toDoItemPatternSettings = configurationDialog.UserSettings.GetSettingObject<ToDoItemPatternSettings>();
            // Each stored pattern is wrapped with RegisterModifiedSetting as its callback, so any
            // property edit through the list flags the option as modified.
            this.toDoItemPatterns = new ObservableCollection<ToDoItemPatternViewModel>(this.toDoItemPatternSettings.ToDoItemPatterns.Value.Select(x => new ToDoItemPatternViewModel(x, RegisterModifiedSetting)));
            this.CreateNewCommand = new DelegateCommand(OnCreateNew);
            this.CloneCommand = new DelegateCommand(OnClone, CanClone);
            this.DeleteCommand = new DelegateCommand(OnDelete, CanDelete);
        }

        private bool CanDelete()
        {
            return this.HasSelectedItem;
        }

        private bool CanClone()
        {
            return this.HasSelectedItem;
        }

        private void OnClone()
        {
            if (this.SelectedItem != null)
            {
                string newName = GetNotExistingNewName("New " + this.SelectedItem.Name);
                var newPatternItem = new ToDoItemPattern(newName, this.SelectedItem.RegexPattern, this.SelectedItem.IsCaseSensitive)
                {
                    SearchInComments = this.SelectedItem.SearchInComments,
                    SearchInStrings = this.SelectedItem.SearchInStrings,
                    SearchInThrownExceptions = this.SelectedItem.SearchInThrownExceptions
                };

                var newItemViewModel = new ToDoItemPatternViewModel(newPatternItem);
                this.toDoItemPatterns.Add(newItemViewModel);
                toDoItemPatternSettings.ToDoItemPatterns.Value.Add(newPatternItem);
                // The new pattern goes into both lists before registering, so the UI, the stored
                // option and the dialog's modified state agree. Selecting the new item last also
                // enables Clone and Delete if nothing was selected before.
                RegisterModifiedSetting();
                this.SelectedItem = newItemViewModel;
            }
        }

        private void OnDelete()
        {
            if (this.SelectedItem != null)
            {
                // The pattern is removed from the stored list first, through the view model's
                // Pattern, and then its view model is removed from the bound collection.
                toDoItemPatternSettings.ToDoItemPatterns.Value.Remove(this.SelectedItem.Pattern);
                toDoItemPatterns.Remove(this.SelectedItem);
                RegisterModifiedSetting();
            }
        }

        private void OnCreateNew()
        {
            var newName = GetNotExistingNewName();

            // A new pattern starts with an empty regex, IsCaseSensitive false and SearchInComments
            // on.
            var item = new ToDoItemPattern(newName, string.Empty, false)
            {
                SearchInComments = true
            };

            var itemViewModel = new ToDoItemPatternViewModel(item);
            this.toDoItemPatterns.Add(itemViewModel);
            toDoItemPatternSettings.ToDoItemPatterns.Value.Add(item);
            RegisterModifiedSetting();
            this.SelectedItem = itemViewModel;
        }

        private string GetNotExistingNewName()
        {
            var baseName = "New ToDo";
            return GetNotExistingNewName(baseName);
        }

        private string GetNotExistingNewName(string baseName)
        {
            var currentName = baseName;
            var counter = 1;
            while (this.toDoItemPatterns.Any(x => x.Name.Equals(currentName, StringComparison.OrdinalIgnoreCase)))
            {
                currentName = baseName + counter.ToString();
                counter++;
            }

            return currentName;
        }

        public ToDoItemPatternViewModel SelectedItem
        {
            get
            {
                return this.selectedItem;
            }
            set
            {
                if (this.selectedItem != value)
                {
                    var processSelectionChange = false;
                    // HasSelectedItem changes only when the selection moves between null and an
                    // item, so command state is refreshed only then. The field is stored first so
                    // CanDelete and CanClone read the new value.
                    if (this.selectedItem == null || value == null)
                        processSelectionChange = true;

                    this.selectedItem = value;
                    if (processSelectionChange)
                    {
                        this.OnPropertyChanged("HasSelectedItem");
                        this.DeleteCommand.RaiseCanExecuteChanged();
                        this.CloneCommand.RaiseCanExecuteChanged();
                    }

                    OnPropertyChanged("SelectedItem");
                }
            }
        }

        public ObservableCollection<ToDoItemPatternViewModel> ToDoItemPatterns
        {
            get
            {
                return this.toDoItemPatterns;
            }
            set
            {
                if (this.toDoItemPatterns != value)
                {
                    this.toDoItemPatterns = value;
                    OnPropertyChanged("ToDoItemPatterns");
                }
            }
        }

        public bool HasSelectedItem
        {
            get
            {
                return this.selectedItem != null;
            }
        }

        private void RegisterModifiedSetting()
        {
            // The IsModified flag makes registration happen once: later edits find it already set
            // and skip the dialog call.
            if (!this.toDoItemPatternSettings.ToDoItemPatterns.IsModified)
            {
                this.toDoItemPatternSettings.ToDoItemPatterns.IsModified = true;
                this.configurationDialog.RegisterModifiedOption(this.toDoItemPatternSettings.ToDoItemPatterns, "ToDoNavigatorSettings");
            }
        }
    }
}
