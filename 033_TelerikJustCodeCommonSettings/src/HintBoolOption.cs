/*
 * Boolean hint option tagged with a language, whose UI page key is the hints section for that
 * language. Two instances are equal when both Value and Language match.
 */
#region Using Directives

using System;

using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Options;
using Telerik.JustCode.Settings.UI;

#endregion

namespace Telerik.JustCode.CommonSettings
{
	public class HintBoolOption : BoolSettingsOption, ISubOption, IEquatable<HintBoolOption>
	{
		public string UIPageKey
		{
			get { return PageKeys.GetCodeMarkerPageKey("CodeAnalysisHintsSettings", this.Language); }
		}

		public string Language { get; set; }

		public HintBoolOption()
		{
		}

		public HintBoolOption(string language, bool boolOption)
		{
			Value = boolOption;
			Language = language;
		}
		#region Object Overrides

		/// <summary>
		/// Hashes Language only; because Equals also requires equal Language, equal instances still
		/// share a hash, while options differing only in Value collide.
		/// </summary>
		public override int GetHashCode()
		{
			int hash = 17;
			hash = hash * 23 + (this.Language != null ? this.Language.GetHashCode() : 0);
			return hash;
		}

		public bool Equals(HintBoolOption value)
		{
			if (ReferenceEquals(null, value))
			{
				return false;
			}
			if (ReferenceEquals(this, value))
			{
				return true;
			}

			// string.Compare treats two null languages as equal and compares by current culture,
			// unlike the ordinal string.Equals that DisplayOption uses.
			return this.Value == value.Value
				   && string.Compare(this.Language, value.Language) == 0;
		}

		public override bool Equals(object obj)
		{
            var other = obj as HintBoolOption;
			// Cast to object so the null test is a plain reference check.
			if ((object)other == null)
			{
				return false;
			}

			return Equals(other);
		}

		#endregion
	}
}
