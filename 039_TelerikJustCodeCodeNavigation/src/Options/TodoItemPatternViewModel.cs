using System;
using System.ComponentModel;
using Telerik.JustCode.CodeNavigation.Data;

namespace Telerik.JustCode.CodeNavigation.Options
{
    public class ToDoItemPatternViewModel : INotifyPropertyChanged
    {
        private readonly ToDoItemPattern pattern;
        /// <summary>
        /// Optional; it is null when the view model is built through the one-argument constructor,
        /// and then edits only raise PropertyChanged.
        /// </summary>
        private readonly Action doOnChange;

        public ToDoItemPatternViewModel(ToDoItemPattern pattern)
            : this(pattern, null)
        {
        }

        public ToDoItemPatternViewModel(ToDoItemPattern pattern, Action doOnChange)
        {
            this.doOnChange = doOnChange;
            this.pattern = pattern;
        }

        public ToDoItemPattern Pattern
        {
            get
            {
                return this.pattern;
            }
        }

        public string Name
        {
            get
            {
                return this.pattern.Name;
            }
            set
            {
                // The equality guard stops a binding that writes back the same text from firing
                // the callback and marking the settings as modified.
                if (this.pattern.Name != value)
                {
                    this.pattern.Name = value;
                    // The callback runs before PropertyChanged, so whatever state it updates is
                    // already in place when the UI is notified.
                    ExecuteDoOnChange();
                    OnPropertyChanged("Name");
                }
            }
        }

        public string RegexPattern
        {
            get
            {
                return this.pattern.RegexPattern;
            }
            set
            {
                if (this.pattern.RegexPattern != value)
                {
                    this.pattern.RegexPattern = value;
                    ExecuteDoOnChange();
                    OnPropertyChanged("RegexPattern");
                }
            }
        }

        public bool IsCaseSensitive
        {
            get
            {
                return this.pattern.IsCaseSensitive;
            }
            set
            {
                if (this.pattern.IsCaseSensitive != value)
                {
                    this.pattern.IsCaseSensitive = value;
                    ExecuteDoOnChange();
                    OnPropertyChanged("IsCaseSensitive");
                }
            }
        }

        public bool SearchInComments
        {
            get
            {
                return this.pattern.SearchInComments;
            }
            set
            {
                if (this.pattern.SearchInComments != value)
                {
                    this.pattern.SearchInComments = value;
                    ExecuteDoOnChange();
                    OnPropertyChanged("SearchInComments");
                }
            }
        }

        public bool SearchInStrings
        {
            get
            {
                return this.pattern.SearchInStrings;
            }
            set
            {
                if (this.pattern.SearchInStrings != value)
                {
                    this.pattern.SearchInStrings = value;
                    ExecuteDoOnChange();
                    OnPropertyChanged("SearchInStrings");
                }
            }
        }

        public bool SearchInThrownExceptions
        {
            get
            {
                return this.pattern.SearchInThrownExceptions;
            }
            set
            {
                if (this.pattern.SearchInThrownExceptions != value)
                {
                    this.pattern.SearchInThrownExceptions = value;
                    ExecuteDoOnChange();
                    OnPropertyChanged("SearchInThrownExceptions");
                }
            }
        }

        private void ExecuteDoOnChange()
        {
            if (this.doOnChange != null)
            {
                this.doOnChange();
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // Copying the event to a local before the null check means a handler removed on
            // another thread between the check and the call cannot cause a NullReferenceException.
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
