/*
 * Blank-line option with a single min/max pair wrapped around the stored value itself. The summary
 * equals that pair's count when min and max match and is null otherwise; setting the summary
 * writes it to both bounds.
 */
using System.Collections.Generic;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CodeStyleSettings.General.BlankLines;
using Telerik.JustCode.Settings.Options;
using Telerik.JustCode.UserInterface.Configuration;

namespace Telerik.JustCode.CodeSytleSettingsUI.BlankLines
{
	public class SimpleBlankLinesCodeStyleOptionViewModel : BlankLinesCodeStyleOptionViewModel<SimpleBlankLinesCodeStyleOption>
	{
		BlankLinesOptionViewModel blankLinesAfter;

		protected override void InitializeOptions(ISettingsOption<SimpleBlankLinesCodeStyleOption> option)
		{
			// A null stored value leaves no pair, so Options is empty and the summary stays null.
			if (option.Value != null)
			{
				this.blankLinesAfter = new BlankLinesOptionViewModel(option.Value, this.OptionChanged);
			}
		}

		public BlankLinesOptionViewModel BlankLinesAfter
		{
			get { return this.blankLinesAfter; }
		}

		public override IEnumerable<BlankLinesOptionViewModel> Options
		{
			get
			{
				if (this.BlankLinesAfter != null)
				{
					yield return this.BlankLinesAfter;
				}
			}
		}

		public SimpleBlankLinesCodeStyleOptionViewModel(CodeStyleOptionUIMetadata codeStyleOption, ISettingsOption<SimpleBlankLinesCodeStyleOption> option, IConfigurationDialog configurationDialog)
			: base(codeStyleOption, option, configurationDialog)
		{
		}

		/// <summary>
		/// True when the pair has min equal to max or is absent; for example, 2/2 gives true and
		/// 1/3 gives false.
		/// </summary>
		protected override bool AreAllOptionsEqual()
		{
			int? value = null;

			if (this.blankLinesAfter != null)
			{
				if (this.blankLinesAfter.MinBlankLinesAfter != this.blankLinesAfter.MaxBlankLinesAfter)
				{
					return false;
				}

				if (!value.HasValue)
				{
					value = this.blankLinesAfter.MinBlankLinesAfter;
				}
				else if (value != this.blankLinesAfter.MinBlankLinesAfter)
				{
					return false;
				}
			}

			return true;
		}

		protected override void UpdateBasicOptionValue()
		{
			if (this.AreAllOptionsEqual())
			{
				if (this.blankLinesAfter != null)
				{
					this.BasicOptionValue = this.blankLinesAfter.MinBlankLinesAfter;
				}
				else
				{
					this.BasicOptionValue = null;
				}

			}
			else
			{
				this.BasicOptionValue = null;
			}
		}

		protected override void BasicOptionValueChanged()
		{
			// A null summary leaves the pair untouched; for a summary of 4 the pair becomes 4/4.
			if (!this.BasicOptionValue.HasValue)
			{
				return;
			}

			if (this.blankLinesAfter != null)
			{
				this.blankLinesAfter.MinBlankLinesAfter = this.BasicOptionValue.Value;
				this.blankLinesAfter.MaxBlankLinesAfter = this.BasicOptionValue.Value;
			}
		}
	}
}
