/*
 * Backs an editable list of XML element names that the formatter skips. The stored setting is a
 * list of StringSettingsOption objects. Each one is wrapped in an XmlElementViewModel that shares
 * the same instance, so renaming a row edits the setting in place. A separate blank InsertElement
 * is edited by the user and then pushed to the top of Elements. Collection-change events mirror
 * additions and removals into Value. Every element carries ValidateElement, which reports a name
 * that another listed element already uses.
 */
using Telerik.JustCode.ComponentModel;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Settings.Options;
using Telerik.JustCode.UserInterface.Configuration;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Input;
using System;

namespace Telerik.JustCode.CodeSytleSettingsUI
{
    public class XmlElementsExclusionsCodeStyleOptionViewModel : Formatter.Configuration.CodeStyleOptionViewModel<List<StringSettingsOption>>
    {
        /// <summary>
        /// This option has no sample text; the constructor passes null for the preview formatter.
        /// </summary>
        public string Preview
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Created once by LoadElements. Its CollectionChanged handler keeps Value in step, so adds
        /// and removes must go through this collection.
        /// </summary>
        private ObservableCollection<XmlElementViewModel> elements;

        public ObservableCollection<XmlElementViewModel> Elements
        {
            get
            {
                return elements;
            }
        }

        private ObservableCollection<XmlElementViewModel> selectedElements;

        /// <summary>
        /// Created on first read. This class only reads it, when deleting.
        /// </summary>
        public ObservableCollection<XmlElementViewModel> SelectedElements
        {
            get
            {
                if (selectedElements == null)
                {
                    selectedElements = new ObservableCollection<XmlElementViewModel>();
                }

                return selectedElements;
            }
        }

        private XmlElementViewModel insertElement;

        /// <summary>
        /// The lazily created blank row has the duplicate check but no change callback. Its edits
        /// do not register a modification until it is inserted and the collection handler adds it
        /// to Value.
        /// </summary>
        public XmlElementViewModel InsertElement
        {
            get
            {
                if (insertElement == null)
                {
                    insertElement = new XmlElementViewModel();
                    insertElement.AddValidationErrorDelegate(ValidateElement);
                }

                return insertElement;
            }

            set
            {
                if (insertElement != value)
                {
                    insertElement = value;
                    OnPropertyChanged("InsertElement");
                }
            }
        }

        public XmlElementsExclusionsCodeStyleOptionViewModel(CodeStyleOptionUIMetadata codeStyleOption, ISettingsOption<List<StringSettingsOption>> option, IConfigurationDialog configurationDialog)
            : base(codeStyleOption, option, null, configurationDialog)
        {
            // Must run in the constructor, because Elements is only assigned here.
            LoadElements();
        }

        /// <summary>
        /// The handler is attached after the initial fill, so loading existing entries does not add
        /// them to Value a second time.
        /// </summary>
        private void LoadElements()
        {
            List<XmlElementViewModel> localCollection = new List<XmlElementViewModel>();

            foreach (var existingExclusion in Value)
            {
                // RegisterModifiedOption becomes the row's doOnChange, so a valid rename of an
                // existing entry marks the option modified.
                var xmlElementModel = new XmlElementViewModel(existingExclusion, RegisterModifiedOption);
                xmlElementModel.AddValidationErrorDelegate(ValidateElement);
                localCollection.Add(xmlElementModel);
            }

            this.elements = new ObservableCollection<XmlElementViewModel>(localCollection);
            this.elements.CollectionChanged += ElementsCollectionChanged;
        }

        private ICommand insertNewElement;
        /// <summary>
        /// Can execute only while the pending row has no validation errors. A blank row has none,
        /// because validation runs only in the ElementName setter. The null check covers that case,
        /// so an untouched row is never inserted.
        /// </summary>
        public ICommand InsertNewElement
        {
            get
            {
                if (this.insertNewElement == null)
                {
                    this.insertNewElement = new DelegateCommand(() =>
                    {
                        if (this.insertElement.ElementName != null)
                        {
                            // Inserting at index 0 raises CollectionChanged, which adds the row's
                            // StringSettingsOption to Value.
                            this.Elements.Insert(0, this.insertElement);
                            var newElement = new XmlElementViewModel();
                            newElement.AddValidationErrorDelegate(ValidateElement);
                            // Goes through the property so the view is told to bind to the fresh
                            // blank row.
                            this.InsertElement = newElement;
                        }
                    }, () => { return this.insertElement.HasErrors == false; });
                }

                return insertNewElement;
            }
        }

        private ICommand deleteSelectedElements;
        public ICommand DeleteSelectedElements
        {
            get
            {
                if (this.deleteSelectedElements == null)
                {
                    this.deleteSelectedElements = new DelegateCommand(() =>
                    {
                        // Copies the selection first, so removals iterate over a fixed list rather
                        // than the live selection collection.
                        var elementsToRemove = new List<XmlElementViewModel>();
                        foreach (var element in this.selectedElements)
                        {
                            elementsToRemove.Add(element);

                        }

                        foreach (var element in elementsToRemove)
                        {
                            this.elements.Remove(element);
                        }
                    });
                }

                return this.deleteSelectedElements;
            }
        }

        /// <summary>
        /// Only ElementName is checked. Another element counts as a duplicate when its name is
        /// equal under case-sensitive string equality and it is a different object.
        /// XmlElementViewModel does not override Equals, so this compares references. For example,
        /// "Foo" clashes with another "Foo" but not with "foo". The pending InsertElement is not in
        /// the list, so it is checked against every listed row.
        /// </summary>
        private void ValidateElement(object sender, string propertyName)
        {
            if (propertyName == "ElementName")
            {
                XmlElementViewModel element = (XmlElementViewModel)sender;
                bool isDuplicate = this.elements.Any(e => e.ElementName == element.ElementName && !e.Equals(element));
                if (!isDuplicate)
                {
                    element.RemoveError(propertyName);
                    return;
                }

                element.AddError(propertyName, "This element has already been added");
            }
        }

        /// <summary>
        /// Additions are handled first. An event that carries new items is treated purely as an
        /// addition, and its old items are not removed from Value.
        /// </summary>
        private void ElementsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (XmlElementViewModel newItem in e.NewItems)
                {
                    // Each change goes through AddRemoveModifiedOption with the same
                    // StringSettingsOption instance the row wraps. Remove can then find it by
                    // reference later.
                    AddRemoveModifiedOption(() =>
                    {
                        this.Value.Add(newItem.ElementWrapper);
                    });
                }
            }
            else if (e.OldItems != null)
            {
                foreach (XmlElementViewModel deletedItem in e.OldItems)
                {
                    AddRemoveModifiedOption(() =>
                    {
                        this.Value.Remove(deletedItem.ElementWrapper);
                    });
                }
            }
        }
    }
}
