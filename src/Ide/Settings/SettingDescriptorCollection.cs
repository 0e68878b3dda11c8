using System.Collections.ObjectModel;
using Telerik.JustCode.LegacySettingsConverter.LegacySettings;

namespace Telerik.JustCode.Settings
{
    /// <summary>
    /// The descriptors of the settings a legacy settings file may hold, found by their key.
    /// </summary>
    public class SettingDescriptorCollection : KeyedCollection<string, SettingDescriptor>
    {
        protected override string GetKeyForItem(SettingDescriptor item)
        {
            return item.Key;
        }
    }
}
