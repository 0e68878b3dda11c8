/*
 * Stores an enum option by its member name and reads it back ignoring case; implicit conversions
 * let callers use the bare enum value.
 */
using System;

namespace Telerik.JustCode.Settings.Options
{
    /// <summary>
    /// An enum option, stored by member name.
    /// </summary>
    public class EnumSettingsOption<T> : StringBasedSettingsOption<T> where T : struct
    {
        public EnumSettingsOption()
        {
        }

        public EnumSettingsOption(T value)
            : base(value)
        {
        }

        protected override string GetStringForValue(T value)
        {
            return value.ToString();
        }

        /// <summary>
        /// Enum.Parse also takes comma-separated names or numbers; unknown text, or a T that is not
        /// an enum, throws ArgumentException.
        /// </summary>
        protected override T GetValueForString(string stringRep)
        {
            return (T)Enum.Parse(typeof(T), stringRep, true);
        }

        public static implicit operator T(EnumSettingsOption<T> option)
        {
            return option.Value;
        }

        public static implicit operator EnumSettingsOption<T>(T value)
        {
            return new EnumSettingsOption<T>(value);
        }
    }
}
