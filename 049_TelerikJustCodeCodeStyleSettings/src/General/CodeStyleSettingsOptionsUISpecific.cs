/*
 * Carries one shared UI setting, KeepTabs, which stays null until assigned.
 */
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CodeStyleSettings.General
{
    public class CodeStyleSettingsOptionsUISpecific : ISharedSettingObject
    {
        public bool? KeepTabs = null;
    }
}
