/*
 * Blank-line option with two pairs, one for when the next construct is similar and one for when it
 * differs; either may be absent in the stored value. A single summary number exists only when
 * every present pair has equal min and max and all pairs agree. Setting the summary forces both
 * bounds of every present pair to that number.
 */
using System.Collections.Generic;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CodeStyleSettings.General.BlankLines;
using Telerik.JustCode.Settings.Options;
using Telerik.JustCode.UserInterface.Configuration;

namespace Telerik.JustCode.CodeSytleSettingsUI.BlankLines
{
	public class ComplexBlankLinesCodeStyleOptionViewModel : BlankLinesCodeStyleOptionViewModel<ComplexBlankLinesCodeStyleOption>
	{
		/// <summary>
		/// Null when the stored value lacks that part; every member below skips null pairs.
		/// </summary>
		BlankLinesOptionViewModel blankLinesAfterIfNextConstructIsSimilar;
		BlankLinesOptionViewModel blankLinesAfterIfNextConstructIsDifferent;

		public BlankLinesOptionViewModel BlankLinesAfterIfNextConstructIsSimilar
		{
			get { return this.blankLinesAfterIfNextConstructIsSimilar; }
		}

		public BlankLinesOptionViewModel BlankLinesAfterIfNextConstructIsDifferent
		{
			get { return this.blankLinesAfterIfNextConstructIsDifferent; }
		}

		public override IEnumerable<BlankLinesOptionViewModel> Options
		{
			get
			{
				if (this.BlankLinesAfterIfNextConstructIsSimilar != null)
				{
					yield return this.BlankLinesAfterIfNextConstructIsSimilar;
				}

				if (this.BlankLinesAfterIfNextConstructIsDifferent != null)
				{
					yield return this.BlankLinesAfterIfNextConstructIsDifferent;
				}
			}
		}

		public ComplexBlankLinesCodeStyleOptionViewModel(CodeStyleOptionUIMetadata codeStyleOption, ISettingsOption<ComplexBlankLinesCodeStyleOption> option, IConfigurationDialog configurationDialog)
			: base(codeStyleOption, option, configurationDialog)
		{
		}

		/// <summary>
		/// Called from the base constructor; each pair wraps the stored part itself and reports
		/// edits through OptionChanged.
		/// </summary>
		protected override void InitializeOptions(ISettingsOption<ComplexBlankLinesCodeStyleOption> option)
		{
			if (option.Value.BlankLinesAfterIfNextConstructIsSimilar != null)
			{
				this.blankLinesAfterIfNextConstructIsSimilar = new BlankLinesOptionViewModel(option.Value.BlankLinesAfterIfNextConstructIsSimilar, this.OptionChanged);
			}

			if (option.Value.BlankLinesAfterIfNextConstructIsDifferent != null)
			{
				this.blankLinesAfterIfNextConstructIsDifferent = new BlankLinesOptionViewModel(option.Value.BlankLinesAfterIfNextConstructIsDifferent, this.OptionChanged);
			}
		}

		/// <summary>
		/// For example, similar 2/2 and different 2/2 give true, similar 1/2 gives false at once,
		/// and similar 1/1 with different 2/2 gives false; with no pairs present the result is
		/// true.
		/// </summary>
		protected override bool AreAllOptionsEqual()
		{
			int? value = null;

			if (this.blankLinesAfterIfNextConstructIsSimilar != null)
			{
				if (blankLinesAfterIfNextConstructIsSimilar.MinBlankLinesAfter != blankLinesAfterIfNextConstructIsSimilar.MaxBlankLinesAfter)
				{
					return false;
				}

				// The value is still unset for the first present pair, so that pair becomes the
				// reference the second pair is compared against.
				if (!value.HasValue)
				{
					value = this.blankLinesAfterIfNextConstructIsSimilar.MinBlankLinesAfter;
				}
				else if (value != this.blankLinesAfterIfNextConstructIsSimilar.MinBlankLinesAfter)
				{
					return false;
				}
			}

			if (this.blankLinesAfterIfNextConstructIsDifferent != null)
			{
				if (this.blankLinesAfterIfNextConstructIsDifferent.MinBlankLinesAfter != this.blankLinesAfterIfNextConstructIsDifferent.MaxBlankLinesAfter)
				{
					return false;
				}

				if (!value.HasValue)
				{
					value = this.blankLinesAfterIfNextConstructIsDifferent.MinBlankLinesAfter;
				}
				else if (value != this.blankLinesAfterIfNextConstructIsDifferent.MinBlankLinesAfter)
				{
					return false;
				}
			}

			return true;
		}

		protected override void UpdateBasicOptionValue()
		{
			// The summary is taken from the similar pair when present, otherwise from the
			// different pair; with no pairs it stays null, as it does for any mismatch.
			if (this.AreAllOptionsEqual())
			{
				if (this.BlankLinesAfterIfNextConstructIsSimilar != null)
				{
					this.BasicOptionValue = this.BlankLinesAfterIfNextConstructIsSimilar.MinBlankLinesAfter;
				}
				else if (this.BlankLinesAfterIfNextConstructIsDifferent != null)
				{
					this.BasicOptionValue = this.BlankLinesAfterIfNextConstructIsDifferent.MinBlankLinesAfter;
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
			// A null summary means the pairs disagree, so nothing is written back.
			if (!this.basicOptionValue.HasValue)
			{
				return;
			}

			// Min is written before max, and each write calls OptionChanged, whose summary refresh
			// is skipped here because shouldNotify is false; for a summary of 3 both pairs end as
			// 3/3.
			if (this.blankLinesAfterIfNextConstructIsSimilar != null)
			{
				this.blankLinesAfterIfNextConstructIsSimilar.MinBlankLinesAfter = basicOptionValue.Value;
				this.blankLinesAfterIfNextConstructIsSimilar.MaxBlankLinesAfter = basicOptionValue.Value;
			}

			if (this.blankLinesAfterIfNextConstructIsDifferent != null)
			{
				this.blankLinesAfterIfNextConstructIsDifferent.MinBlankLinesAfter = basicOptionValue.Value;
				this.blankLinesAfterIfNextConstructIsDifferent.MaxBlankLinesAfter = basicOptionValue.Value;
			}
		}
	}
}
