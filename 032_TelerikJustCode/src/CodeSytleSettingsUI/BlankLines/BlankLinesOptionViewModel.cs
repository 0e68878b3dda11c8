/*
 * Binds one min/max pair of a blank-line option, reading and writing the counts directly on the
 * wrapped settings object. Each real change raises its notification and then the optional
 * callback, which the owning option model uses to mark itself modified and refresh its summary.
 */
using Telerik.JustCode.CodeStyleSettings.General.BlankLines;

namespace Telerik.JustCode.CodeSytleSettingsUI.BlankLines
{
	public class BlankLinesOptionViewModel : System.ComponentModel.INotifyPropertyChanged
	{
		readonly SimpleBlankLinesCodeStyleOption blankLinesOption;
		/// <summary>
		/// Null when built with the one-argument constructor, in which case edits only notify.
		/// </summary>
		readonly System.Action doOnChange;

		public BlankLinesOptionViewModel(SimpleBlankLinesCodeStyleOption blankLinesAfter, System.Action doOnChange)
		{
			blankLinesOption = blankLinesAfter;
			this.doOnChange = doOnChange;
		}

		public BlankLinesOptionViewModel(SimpleBlankLinesCodeStyleOption blankLinesAfter)
			: this(blankLinesAfter, null)
		{
		}

		public string Description
		{
			get
			{
				return this.blankLinesOption.Description;
			}
		}

		#region MinLines

		public int MinBlankLinesAfter
		{
			get
			{
				return this.blankLinesOption.MinBlankLinesAfter;
			}
			set
			{
				// Writing an equal value skips both notification and callback, so reapplying the
				// same summary registers nothing.
				if (this.blankLinesOption.MinBlankLinesAfter != value)
				{
					this.blankLinesOption.MinBlankLinesAfter = value;

					this.OnPropertyChanged("MinBlankLinesAfter");

					if (this.doOnChange != null)
					{
						this.doOnChange();
					}
				}
			}
		}

		#endregion

		#region MaxLines

		public int MaxBlankLinesAfter
		{
			get
			{
				return this.blankLinesOption.MaxBlankLinesAfter;
			}
			set
			{
				if (this.blankLinesOption.MaxBlankLinesAfter != value)
				{
					this.blankLinesOption.MaxBlankLinesAfter = value;

					this.OnPropertyChanged("MaxBlankLinesAfter");

					if (this.doOnChange != null)
					{
						this.doOnChange();
					}
				}
			}
		}

		#endregion

		#region INotifyPropertyChanged Members

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion
	}
}
