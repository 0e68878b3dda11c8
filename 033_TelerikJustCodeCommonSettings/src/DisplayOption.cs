/*
 * Pairs a WarningDisplayOption value with a language string so it can be stored as one
 * per-language sub-option, and links it to a code-marker options page through PageKeys. Equality
 * and hashing both use Value and Language, so two instances with the same pair match in hash-based
 * collections. DeepClone copies the instance field by field.
 */
#region Using Directives


using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Collections;
using Telerik.JustCode.Settings.Options;
using Telerik.JustCode.Settings.UI;

#endregion

namespace Telerik.JustCode.CommonSettings
{
    public class DisplayOption : ISubOption<WarningDisplayOption>
    {
		public DisplayOption() { }
		public DisplayOption(string language, WarningDisplayOption warningDisplayOption)
        {
            this.Value = warningDisplayOption;
            this.Language = language;
        }
        #region ISubOption<WarningDisplayOption> Members

        public WarningDisplayOption Value { get; set; }

        public string Language { get; set; }

        #endregion

        #region IMergable Members

        public bool IsModified { get; set; }

        public object DeepClone()
        {
            return MemberwiseClone();
        }

        #endregion

        #region IUIOption Members

        public string UIPageKey
        {
			// The page key is built from a fixed section name plus Language, so options for
			// different languages point at different pages.
			get { return PageKeys.GetCodeMarkerPageKey("CodeAnalysisWarningsSettings", this.Language); }
        }

        #endregion

        #region Object Overrides
        public override int GetHashCode()
        {
            // Standard 17/23 combine: with Language null the second term is 0, giving (17 * 23 +
            // Value hash) * 23.
            int hash = 17;
            hash = hash * 23 + this.Value.GetHashCode();
            hash = hash * 23 + (this.Language != null ? this.Language.GetHashCode() : 0);
            return hash;
        }

        public bool Equals(ISettingsOption<WarningDisplayOption> value)
        {
            if (ReferenceEquals(null, value))
            {
                return false;
            }
            if (ReferenceEquals(this, value))
            {
                return true;
            }

            // An exact type check, so a subclass instance never equals a base DisplayOption even
            // with the same fields; it also guarantees the cast below succeeds.
            if (this.GetType() != value.GetType())
            {
                return false;
            }

            return this.Value.Equals(value.Value)
                   && string.Equals(this.Language, ((DisplayOption)value).Language);
        }

        public override bool Equals(object obj)
        {
            var other = obj as DisplayOption;
            if (other == null)
            {
                return false;
            }

            return Equals(other);
        }
        #endregion
    }
}
