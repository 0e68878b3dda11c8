/*
 * Backs a settings list whose order the user edits with Move Up and Move Down. Items is the bound
 * copy of the StringProjectionList option, and every move applies the same remove and insert to
 * both, so their indexes stay aligned. Changing SelectedItem recomputes CanMoveUp and CanMoveDown
 * through the virtual OnSelectedItemChanged, which subclasses extend. Each move runs inside
 * AddRemoveModifiedOption, which either registers the option with the configuration dialog or
 * tries to unregister it, and keeps the result in Option.IsModified.
 */
using System;
using System.Collections.Generic;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.ComponentModel;
using Telerik.JustCode.Settings.Collections;
using Telerik.JustCode.UserInterface.Configuration;
using Telerik.Windows.Data;

namespace Telerik.JustCode.Formatter.Configuration
{
    /// <summary>
    /// T must be a reference type so that null can mean no selection.
    /// </summary>
    public class ReorderingFormatterOptionViewModel<T> : CodeStyleOptionViewModel where T : class
    {
        #region Members
        T selectedItem;
        bool canMoveUp;
        bool canMoveDown;
        #endregion

        #region Constructor
        public ReorderingFormatterOptionViewModel(CodeStyleOptionUIMetadata formatterOption, StringProjectionList<T> option,
        Func<string, string> formatPreviewText, IConfigurationDialog configurationDialog)
            : base(formatterOption ,formatPreviewText, configurationDialog)
        {
            this.Option = option;

            this.MoveUpCommand = new DelegateCommand(OnMoveUp);
            this.MoveDownCommand = new DelegateCommand(OnMoveDown);

            // Items starts with the option's elements in the same order; any later edit must reach
            // both lists at the same index.
            this.Items = new RadObservableCollection<T>();
            this.Items.AddRange(option);
        }
        #endregion

        #region Command Handlers
        private void OnMoveDown()
        {
            if (this.selectedItem == null)
            {
                return;
            }

            int selectedItemIndex = Items.IndexOf(this.selectedItem);
            if (selectedItemIndex == -1)
            {
                return;
            }

            var currentItem = selectedItem;
            // Clearing the selection first makes the later reassignment a real change, so
            // OnSelectedItemChanged recomputes the move flags for the new position.
            this.SelectedItem = default(T);
            AddRemoveModifiedOption(() =>
            {
                // Example: with [A, B, C] and B at index 1, removing gives [A, C] and inserting at
                // 2 gives [A, C, B]; B is then last, so CanMoveDown turns false, which keeps the
                // bound button from asking for index + 1 past the end.
                Items.RemoveAt(selectedItemIndex);
                Items.Insert(selectedItemIndex + 1, currentItem);

                this.Option.RemoveAt(selectedItemIndex);
                this.Option.Insert(selectedItemIndex + 1, currentItem);

                this.SelectedItem = currentItem;
            });
        }

        private void OnMoveUp()
        {
            if (this.selectedItem == null)
            {
                return;
            }

            int selectedItemIndex = Items.IndexOf(this.selectedItem);
            if (selectedItemIndex == -1)
            {
                return;
            }

            var currentItem = selectedItem;
            SelectedItem = default(T);
            AddRemoveModifiedOption(() =>
            {
                Items.RemoveAt(selectedItemIndex);
                // Same remove-and-insert as OnMoveDown with the target one slot earlier; CanMoveUp
                // is false at index 0, where the target would be -1.
                Items.Insert(selectedItemIndex - 1, currentItem);

                this.Option.RemoveAt(selectedItemIndex);
                this.Option.Insert(selectedItemIndex - 1, currentItem);

                this.SelectedItem = currentItem;
            });
        }
        #endregion

        #region Properties
        public RadObservableCollection<T> Items
        {
            get;
            private set;
        }
        public T SelectedItem
        {
            get
            {
                return selectedItem;
            }

            set
            {
                if (selectedItem != value)
                {
                    selectedItem = value;
                    OnPropertyChanged("SelectedItem");

                    OnSelectedItemChanged();
                }
            }
        }

        public bool IsOptionModified
        {
            get
            {
                return Option.IsModified;
            }

            set
            {
                if (Option.IsModified != value)
                {
                    Option.IsModified = value;
                    OnPropertyChanged("IsOptionModified");
                }
            }
        }

        public StringProjectionList<T> Option
        {
            get;
            private set;
        }

        #endregion

        #region Methods
        protected virtual void OnSelectedItemChanged()
        {
            // No selection, or a selection that is not in Items, disables both moves.
            if (selectedItem == null)
            {
                CanMoveDown = false;
                CanMoveUp = false;
                return;
            }

            int selectedItemIndex = Items.IndexOf(this.selectedItem);
            if (selectedItemIndex == -1)
            {
                CanMoveDown = false;
                CanMoveUp = false;
                return;
            }

            // Example: in a three-item list, index 0 gives CanMoveUp false and CanMoveDown true; a
            // single-item list disables both.
            CanMoveUp = !(selectedItemIndex == 0);
            CanMoveDown = !(selectedItemIndex == Items.Count - 1);
        }

        /// <summary>
        /// Wraps a list edit with modification tracking; the order of the edit and the dialog call
        /// depends on whether the option is already marked modified.
        /// </summary>
        private void AddRemoveModifiedOption(Action updateOption)
        {
            if (this.IsOptionModified)
            {
                // Already modified: the edit is applied first, so the unregister attempt sees the
                // changed list.
                updateOption();
                TryUnRegisterModifiedOption();
            }
            else
            {
                // Not yet modified: the option is registered before the edit is applied.
                RegisterModifiedOption();
                updateOption();
            }
        }

        private void TryUnRegisterModifiedOption()
        {
            // A true result means the dialog unregistered the option, which clears
            // IsOptionModified; false keeps it set.
            this.IsOptionModified = !configurationDialog.TryUnregisterModifiedOption(Option, codeStyleOption.PageKey);
        }

        private void RegisterModifiedOption()
        {
            if (!this.IsOptionModified)
            {
                this.IsOptionModified = true;
                this.configurationDialog.RegisterModifiedOption(Option, codeStyleOption.PageKey);
            }
        }
        #endregion

        #region Command Properties
        public DelegateCommand MoveUpCommand
        {
            get;
            private set;
        }

        public DelegateCommand MoveDownCommand
        {
            get;
            private set;
        }

        public bool CanMoveUp
        {
            get
            {
                return canMoveUp;
            }

            set
            {
                if (canMoveUp != value)
                {
                    canMoveUp = value;
                    OnPropertyChanged("CanMoveUp");
                }
            }
        }

        public bool CanMoveDown
        {
            get
            {
                return canMoveDown;
            }

            set
            {
                if (canMoveDown != value)
                {
                    canMoveDown = value;
                    OnPropertyChanged("CanMoveDown");
                }
            }
        }
        #endregion
    }
}
