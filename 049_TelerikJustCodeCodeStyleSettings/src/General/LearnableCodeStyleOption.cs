using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.CodeStyleSettings.General
{
    /// <summary>
    /// Abstract base class that defines common operations for style options that can be learned and fixed.
    /// </summary>
    public abstract class LearnableCodeStyleOption<T> : StringBasedSettingsOption<T>
    {
        /// <summary>
        /// Extracts all the available data from the value.
        /// </summary>
        /// <param name="value">The value from which all available data will be learned.</param>
        public abstract void Learn(T value);

        /// <summary>
        /// Adjusts the option's value to the learned data.
        /// </summary>
        public abstract void SetToLearnedValue();

        public static implicit operator T(LearnableCodeStyleOption<T> value)
        {
            return value.Value;
        }
    }
}
