/*
 * Describes one search rule for markers: a name, a regular expression, a case-sensitivity flag,
 * and switches for which kinds of text it applies to (comments, strings or thrown exceptions).
 * Each settable property raises PropertyChanged only when its value actually changes. Matching
 * goes through IsMatch and Match, which build a compiled regex lazily on first use and keep it
 * until RefreshRegex drops it. GetDefaultPatterns supplies the built-in rules with fixed IDs, and
 * equality compares every setting except the ID.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace Telerik.JustCode.CodeNavigation.Data
{
    /// <summary>
    /// Defines a subset of strings. Stores the parameters that for seaching (regex).
    /// </summary>
    public class ToDoItemPattern : INotifyPropertyChanged
    {
        /// <summary>
        /// Cached compiled regex; it stays null until the Regex getter first builds it, and
        /// RefreshRegex sets it back to null.
        /// </summary>
        private Regex regex;
        private string regexPattern;
        private bool isCaseSensitive;
        #region Constructors
        /// <summary>
        /// Empty name and pattern; such a pattern has no regex, so it never matches.
        /// </summary>
        public ToDoItemPattern() : this(string.Empty, string.Empty, false) { }

        public ToDoItemPattern(string name, string regexPattern, bool isCaseSensitive)
        {
            // Every new instance gets a fresh ID; GetDefaultPatterns replaces it in an object
            // initializer, which runs after this constructor.
            this.ID = Guid.NewGuid();

            this.Name = name;
            this.isCaseSensitive = isCaseSensitive;
            this.regexPattern = regexPattern;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Gets a list of all default ToDo item patterns
        /// </summary>
        /// <returns></returns>
        public static List<ToDoItemPattern> GetDefaultPatterns()
        {
            var patterns = new List<ToDoItemPattern>();

            ToDoItemPattern todoPattern = new ToDoItemPattern(name: "ToDo", regexPattern: @"(\W|^)(TODO)(\W|$)(.*)", isCaseSensitive: false) { SearchInComments = true, ID = new Guid("{E805BB23-704C-4EDB-A8B4-04A84352A049}") };
            patterns.Add(todoPattern);

            ToDoItemPattern notePattern = new ToDoItemPattern(name: "Note", regexPattern: @"(\W|^)(NOTE)(\W|$)(.*)", isCaseSensitive: false) { SearchInComments = true, ID = new Guid("{3F77573E-C397-4DC5-B659-E7CA9FA236E3}") };
            patterns.Add(notePattern);

            ToDoItemPattern bugPattern = new ToDoItemPattern(name: "Bug", regexPattern: @"(\W|^)(BUG)(\W|$)(.*)", isCaseSensitive: false) { SearchInComments = true, ID = new Guid("{C9143F18-A37B-49EB-BE19-B59C61B6EB61}") };
            patterns.Add(bugPattern);

            ToDoItemPattern hackPattern = new ToDoItemPattern(name: "Hack", regexPattern: @"(\W|^)(HACK)(\W|$)(.*)", isCaseSensitive: false) { SearchInComments = true, ID = new Guid("{718B5251-CCBA-4C14-B0E0-54178D1D4845}") };
            patterns.Add(hackPattern);

            // The pattern has no anchors, so it matches wherever the exception name appears in the
            // text. Only thrown exceptions are searched, because SearchInComments keeps its
            // default of false.
            ToDoItemPattern notImpExceptionPattern = new ToDoItemPattern(name: "NotImplementedException", regexPattern: @"NotImplementedException", isCaseSensitive: false) { SearchInThrownExceptions = true, ID = new Guid("{51AC5E4C-4141-47D8-B081-6F191122E271}") };
            patterns.Add(notImpExceptionPattern);

            return patterns;
        }
        #endregion

        #region Members

        /// <summary>
        /// Gets the unique identifier for this item pattern. Intentionally not a DataMember so it is regenerated each time it is loaded.
        /// </summary>
        public Guid ID { get; set; }
        public string RegexPattern
        {
            get
            {
                return this.regexPattern;
            }
            set
            {
                if (this.regexPattern != value)
                {
                    this.regexPattern = value;
                    this.OnPropertyChanged("RegexPattern");
                }
            }
        }

        /// <summary>
        /// Returns null for a null or empty pattern. Otherwise it builds the regex once, from the
        /// pattern and case flag current at that moment. ExplicitCapture makes the unnamed groups
        /// in the default patterns non-capturing, so only the whole match is captured.
        /// </summary>
        private Regex Regex
        {
            get
            {
                //This property needs to be private because it does not fire the PropertyChanged event.
                if (string.IsNullOrEmpty(this.regexPattern))
                {
                    return null;
                }

                if (this.regex == null)
                {
                    RegexOptions options = RegexOptions.ExplicitCapture | RegexOptions.Compiled;
                    if (!this.IsCaseSensitive)
                    {
                        options |= RegexOptions.IgnoreCase;
                    }

                    this.regex = new Regex(regexPattern, options);
                }

                return this.regex;
            }
        }

        /// <summary>
        /// Drops the cached regex so that the next IsMatch or Match call rebuilds it from the
        /// current RegexPattern and IsCaseSensitive. Setting those properties does not clear the
        /// cache by itself.
        /// </summary>
        public void RefreshRegex()
        {
            this.regex = null;
        }

        public bool IsCaseSensitive
        {
            get
            {
                return this.isCaseSensitive;
            }

            set
            {
                if (this.isCaseSensitive != value)
                {
                    this.isCaseSensitive = value;
                    this.OnPropertyChanged("IsCaseSensitive");
                }
            }
        }

        private string name;
        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                if (this.name != value)
                {
                    this.name = value;
                    this.OnPropertyChanged("Name");
                }
            }
        }

        private bool searchInComments;
        public bool SearchInComments
        {
            get
            {
                return this.searchInComments;
            }

            set
            {
                if (this.searchInComments != value)
                {
                    this.searchInComments = value;
                    this.OnPropertyChanged("SearchInComments");
                }
            }
        }

        private bool searchInStrings;
		public bool SearchInStrings
		{
			get
			{
				return this.searchInStrings;
			}

			set
			{
				if (this.searchInStrings != value)
				{
					this.searchInStrings = value;
					this.OnPropertyChanged("SearchInStrings");
				}
			}
		}

        private bool searchInThrownExceptions;
        public bool SearchInThrownExceptions
        {
            get
            {
                return this.searchInThrownExceptions;
            }

            set
            {
                if (this.searchInThrownExceptions != value)
                {
                    this.searchInThrownExceptions = value;
                    this.OnPropertyChanged("SearchInThrownExceptions");
                }
            }
        }

        #endregion

        #region Functions
        /// <summary>
        /// Returns false when there is no regex, so an empty pattern matches nothing.
        /// </summary>
        public bool IsMatch(string text)
        {
            return this.Regex != null && this.Regex.IsMatch(text);
        }

        /// <summary>
        /// Returns null instead of a failed Match when there is no regex, so callers must check for
        /// null as well as Success.
        /// </summary>
        public Match Match(string text)
        {
            if (this.Regex != null)
            {
                return this.Regex.Match(text);
            }

            return null;
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event with the given property name; when no handler is attached, the call
        /// does nothing.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion

        #region Equality

        /// <summary>
        /// Combines every field that Equals compares, starting from 17 and multiplying by 23 before
        /// each addition, with null references counted as 0. ID is left out, as in Equals.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = 17;
            hashCode = hashCode * 23 + (this.regexPattern != null ? this.regexPattern.GetHashCode() : 0);
            hashCode = hashCode * 23 + this.isCaseSensitive.GetHashCode();
            hashCode = hashCode * 23 + (this.name != null ? this.name.GetHashCode() : 0);
            hashCode = hashCode * 23 + this.searchInComments.GetHashCode();
			hashCode = hashCode * 23 + this.searchInStrings.GetHashCode();
            hashCode = hashCode * 23 + this.searchInThrownExceptions.GetHashCode();
            return hashCode;
        }

        /// <summary>
        /// Compares all settings but not the cached regex or ID, so two patterns with the same
        /// settings and different IDs are equal.
        /// </summary>
        public bool Equals(ToDoItemPattern value)
        {
            if (object.ReferenceEquals(null, value))
            {
                return false;
            }

            if (object.ReferenceEquals(this, value))
            {
                return true;
            }

            return object.Equals(this.regexPattern, value.regexPattern) && this.isCaseSensitive == value.isCaseSensitive && object.Equals(this.name, value.name) && this.searchInComments == value.searchInComments && this.searchInStrings == value.searchInStrings && this.searchInThrownExceptions == value.searchInThrownExceptions;
        }

        public override bool Equals(object obj)
        {
            ToDoItemPattern value = obj as ToDoItemPattern;
            if (value == null)
            {
                return false;
            }

            return this.Equals(value);
        }
        #endregion
    }
}
