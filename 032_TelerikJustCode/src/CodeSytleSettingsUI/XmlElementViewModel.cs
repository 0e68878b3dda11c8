/*
 * Wraps one excluded XML element name around a StringSettingsOption and validates it for WPF
 * through IDataErrorInfo. The name is written straight into the wrapped option even when invalid.
 * The setter then runs the built-in rules and any registered validation delegates. The change
 * callback fires only when the result has no errors. Errors are kept in a per-property dictionary,
 * and the indexer returns an empty string when a property has no error.
 */
using Telerik.JustCode.Settings.Options;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System;

namespace Telerik.JustCode.CodeSytleSettingsUI
{
    public class XmlElementViewModel : INotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>
        /// Creates a fresh option and sets no change callback. This is the form used for a row that
        /// has not been added yet.
        /// </summary>
        public XmlElementViewModel()
        {
            this.elementWrapper = new StringSettingsOption();
        }

        /// <summary>
        /// Shares the caller's option instance, so ElementName edits change that settings entry
        /// directly.
        /// </summary>
        public XmlElementViewModel(StringSettingsOption elementWrapper, Action doOnChange)
        {
            this.elementWrapper = elementWrapper;
            this.doOnChange = doOnChange;
        }

        #region INotifyPropertyChanged implementation
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        private readonly StringSettingsOption elementWrapper;
        public StringSettingsOption ElementWrapper
        {
            get
            {
                return this.elementWrapper;
            }
        }

        public string ElementName
        {
            get
            {
                return this.elementWrapper.Value;
            }

            // Validation runs only here. A freshly constructed element therefore reports no errors
            // until its name is first changed.
            set
            {
                if (this.elementWrapper.Value != value)
                {
                    this.elementWrapper.Value = value;
                    OnPropertyChanged("ElementName");
                    ValidateElementName();

                    // The callback is skipped for invalid names, although the invalid text is
                    // already stored in the option above.
                    if (!this.HasErrors && doOnChange != null)
                    {
                        doOnChange();
                    }
                }
            }
        }

        /// <summary>
        /// Clears all earlier errors, then applies the rules in order and records only the first
        /// failure. Examples: "" is empty, ".a" starts with punctuation, "1a" starts with a number,
        /// "XmlNode" starts with xml, and "a b" contains a space. The extra array covers characters
        /// that char.IsPunctuation does not treat as punctuation, so "$a" and "&lt;a" also fail the
        /// punctuation rule. External delegates, such as the duplicate check, run only when every
        /// built-in rule passes.
        /// </summary>
        private void ValidateElementName()
        {
            var propertyName = "ElementName";
            var invalidChars = new char[]
                                   {
                                       '$', '+', '<', '=', '>', '^', '|',
                                       '~'
                                   };
            this.propertyNameErrorMessageDictionary.Clear();

            if (this.ElementName == null || this.ElementName == string.Empty)
            {
                AddError(propertyName, "Name cannot be empty");
            }
            else if (char.IsPunctuation(this.ElementName.First()) || invalidChars.Any(sc => this.ElementName.StartsWith(sc.ToString())))
            {
                AddError(propertyName, "Name cannot start with a punctuation character");
            }
            else if (char.IsNumber(this.ElementName.First()))
            {
                AddError(propertyName, "Name cannot start with a number");
            }
            else if (this.ElementName.ToLower().StartsWith("xml"))
            {
                AddError(propertyName, "Name cannot start with the letters xml (or XML, or Xml, etc)");
            }
            else if (this.ElementName.Any(character => char.IsWhiteSpace(character)))
            {
                AddError(propertyName, "Name cannot contain spaces");
            }
            else
            {
                foreach (var validationDelegate in this.validationDelegates)
                {
                    validationDelegate.Invoke(this, propertyName);
                }
            }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private readonly Action doOnChange;
        
        #region Validation methods
        /// <summary>
        /// Maps a property name to its single error message.
        /// </summary>
        private readonly Dictionary<string, string> propertyNameErrorMessageDictionary = new Dictionary<string, string>();

        private readonly List<ValidationErrorDelegate> validationDelegates = new List<ValidationErrorDelegate>();
        public delegate void ValidationErrorDelegate(object sender, string propertyName);
        
        /// <summary>
        /// The first message for a property wins; a later call for the same property is ignored
        /// until the error is removed.
        /// </summary>
        public virtual void AddError(string propertyName, string errorMessage)
        {
            if (!this.propertyNameErrorMessageDictionary.ContainsKey(propertyName))
            {
                this.propertyNameErrorMessageDictionary.Add(propertyName, errorMessage);
            }
        }

        public virtual void RemoveError(string propertyName)
        {
            if (this.propertyNameErrorMessageDictionary.ContainsKey(propertyName))
            {
                this.propertyNameErrorMessageDictionary.Remove(propertyName);
            }
        }

        public void AddValidationErrorDelegate(ValidationErrorDelegate validationDelegate)
        {
            this.validationDelegates.Add(validationDelegate);
        }

        public void RemoveValidationDelegate(ValidationErrorDelegate validationDelegate)
        {
            this.validationDelegates.Remove(validationDelegate);
        }
        #endregion

        #region IDataErrorInfo implementation
        /// <summary>
        /// True while any property has a stored message. The insert command's CanExecute relies on
        /// this.
        /// </summary>
        public bool HasErrors
        {
            get
            {
                return this.propertyNameErrorMessageDictionary.Any();
            }
        }

        /// <summary>
        /// Always empty; errors are reported only per property through the indexer.
        /// </summary>
        public string Error
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the stored message, or an empty string when the property has no error; an empty
        /// result means valid.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (this.propertyNameErrorMessageDictionary.ContainsKey(columnName))
                {
                    return this.propertyNameErrorMessageDictionary[columnName];
                }

                return string.Empty;
            }
        }
        #endregion
    }
}
