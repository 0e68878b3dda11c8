using System.Collections.ObjectModel;

namespace Telerik.JustCode.LegacySettingsConverter.LegacySettings
{
    /// <summary>
    /// The settings read from a legacy settings file, one per key.
    /// </summary>
    public class SettingCollection : KeyedCollection<string, Setting>
    {
        /// <summary>
        /// The setting of the key; null when there is none.
        /// </summary>
        public Setting GetSetting(string key)
        {
            return this.Contains(key) ? this[key] : null;
        }

        /// <summary>
        /// Puts the setting in the place of the one with the same key, or adds it.
        /// </summary>
        public void SetSetting(Setting setting)
        {
            this.Remove(setting.Key);
            this.Add(setting);
        }

        protected override string GetKeyForItem(Setting item)
        {
            return item.Key;
        }
    }
}
