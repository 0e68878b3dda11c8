/*
 * Base for blank-line options edited through one or more min/max pairs plus a single summary
 * number. The constructor reads the allowed range from numeric metadata, lets the subclass build
 * its pairs, then computes the summary. Edits flow both ways: changing a pair marks the option
 * modified and recomputes the summary, while setting the summary writes into every pair;
 * shouldNotify stops each direction from triggering the other.
 */
using System.Xml.Serialization;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Formatter.Configuration;
using Telerik.JustCode.Settings.Options;
using Telerik.JustCode.UserInterface.Configuration;

namespace Telerik.JustCode.CodeSytleSettingsUI.BlankLines
{
	public abstract class BlankLinesCodeStyleOptionViewModel<T> : CodeStyleOptionViewModel<T> where T : System.IEquatable<T>, IXmlSerializable
	{
		// Properties
		public int MinBlankLinesAllowed
		{
			get; private set;
		}

		public int MaxBlankLinesAllowed
		{
			get; private set;
		}

		public int BlankLinesChangeStep
		{
			get; private set;
		}

		protected int? basicOptionValue;
		public int? BasicOptionValue
		{
			get { return this.basicOptionValue; }
			set
			{
				// A null current value always counts as a change, so assigning null over null
				// still notifies and calls BasicOptionValueChanged.
				if (!this.basicOptionValue.HasValue || (this.basicOptionValue.Value != value))
				{
					this.basicOptionValue = value;
					this.OnPropertyChanged("BasicOptionValue");

					if (this.shouldNotify)
					{
						this.shouldNotify = false;
						this.BasicOptionValueChanged();
						this.shouldNotify = true;
					}
				}
			}
		}

		public abstract System.Collections.Generic.IEnumerable<BlankLinesOptionViewModel> Options { get; }

		bool shouldNotify;

		// Initializers
		public BlankLinesCodeStyleOptionViewModel(CodeStyleOptionUIMetadata codeStyleOption, ISettingsOption<T> option, IConfigurationDialog configurationDialog)
			: base(codeStyleOption, option, null, configurationDialog)
		{
			// Non-numeric metadata gives a range of 0 to 0 with step 1; numeric limits are cast to
			// int, dropping any fraction.
			if (codeStyleOption is NumericCodeStyleOptionUIMetadata)
			{
				var currentOption = (NumericCodeStyleOptionUIMetadata)codeStyleOption;
				this.MinBlankLinesAllowed = (int)currentOption.MinValue;
				this.MaxBlankLinesAllowed = (int)currentOption.MaxValue;
				this.BlankLinesChangeStep = (int)currentOption.ChangeStep;
			}
			else
			{
				this.MinBlankLinesAllowed = 0;
				this.MaxBlankLinesAllowed = 0;
				this.BlankLinesChangeStep = 1;
			}

			// Runs the subclass override before the subclass constructor body, while shouldNotify
			// is still false.
			this.InitializeOptions(option);

			this.shouldNotify = true;
			this.UpdateBasicOptionValue();
		}

		// Methods
		protected abstract void InitializeOptions(ISettingsOption<T> option);

		protected abstract bool AreAllOptionsEqual();

		/// <summary>
		/// Callback from each pair: marks the option modified on every edit, then refreshes the
		/// summary unless the edit came from the summary itself.
		/// </summary>
		protected void OptionChanged()
		{
			this.RegisterModifiedOption();

			if (this.shouldNotify)
			{
				this.shouldNotify = false;
				this.UpdateBasicOptionValue();
				this.shouldNotify = true;
			}
		}

		protected abstract void UpdateBasicOptionValue();

		protected abstract void BasicOptionValueChanged();
	}
}
