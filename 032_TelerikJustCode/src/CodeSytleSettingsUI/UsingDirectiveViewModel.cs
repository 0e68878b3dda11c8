/*
 * Wraps one using-directive entry, a StringSettingsOption, for editing in a bound list.
 * DirectiveName reads the option's value directly. A write is instead packaged as an action and
 * handed to the DoOnChange callback, which decides how the assignment runs, and PropertyChanged
 * follows.
 */
using System;
using System.ComponentModel;
using Telerik.JustCode.Settings.Options;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CodeSytleSettingsUI
{
    public class UsingDirectiveViewModel : INotifyPropertyChanged
    {
        #region Members
        readonly StringSettingsOption usingDirectiveWrapper;
		Action<Action> doOnChange;
		#endregion

		#region Constructors
        /// <summary>
        /// Creates an entry around a new option with no callback; DoOnChange must be assigned
        /// before DirectiveName is changed, because the setter invokes it without a null check.
        /// </summary>
        public UsingDirectiveViewModel()
            : this(new StringSettingsOption(), null)
        {
        }

		public UsingDirectiveViewModel(StringSettingsOption usingDirectiveWrapper, Action<Action> doOnChange)
		{
            this.usingDirectiveWrapper = usingDirectiveWrapper;
			this.doOnChange = doOnChange;
		}
		#endregion

		#region Properties
		public Action<Action> DoOnChange
		{
			get
			{
				return this.doOnChange;
			}

			set
			{
				this.doOnChange = value;
			}
		}

		public StringSettingsOption UsingDirectiveWrapper
        {
            get
            {
                return usingDirectiveWrapper;
            }
        }

        public string DirectiveName
        {
            get
            {
                return this.usingDirectiveWrapper.Value;
            }
            set
            {
                if (this.usingDirectiveWrapper.Value != value)
                {
                    // Only the callback performs the write; PropertyChanged is raised after it
                    // returns, whether or not it ran the action.
                    this.doOnChange(() =>
                    {
                        this.usingDirectiveWrapper.Value = value;
                    });
                    OnPropertyChanged("DirectiveName");
                }
            }
        }
		#endregion

		#region INotifyPropertyChange
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion

		#region Protected Methods
		protected virtual void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this,new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion

	}
}
