using Telerik.JustCode.Settings;

namespace Telerik.JustCode.LegacySettingsConverter.LegacySettings
{
    /// <summary>
    /// Provides access to SettingValues of type Setting&lt;T&gt;, the Value field of the setting can be accessed or modified directly.
    /// </summary>
    public interface ISettings
    {
        /// <summary>
        /// Gets the setting value assigned to the specified key.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <returns></returns>
        T GetSettingValue<T>(string key);

        /// <summary>
        /// Gets the setting value assigned to the specified key.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="descriptor"></param>
        /// <returns></returns>
        T GetSettingValue<T>(SettingDescriptor descriptor);

        /// <summary>
        /// Sets the setting's value for the sepecified key.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="value"></param>
        void SetSettingValue<T>(string key, T value);

        /// <summary>
        /// Sets the setting's value for the sepecified key.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="descriptor"></param>
        /// <param name="value"></param>
        void SetSettingValue<T>(SettingDescriptor descriptor, T value);
    }
}
