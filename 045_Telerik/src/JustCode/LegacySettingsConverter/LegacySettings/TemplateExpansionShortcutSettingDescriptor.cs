/*
 * Converts a stored shortcut name into a TemplateExpansionShortcut setting. The text is compared
 * with three fixed names using ordinal, case-insensitive matching. Anything else, including null,
 * gives DefaultValue, which the constructor fixes at ShiftSpace so callers pass only a key and
 * category. The version argument is not used.
 */
using System;
using Telerik.JustCode.CodeTemplates.Options;

namespace Telerik.JustCode.LegacySettingsConverter.LegacySettings
{
    internal class TemplateExpansionShortcutSettingDescriptor : SettingDescriptor<TemplateExpansionShortcut>
    {
        #region Constants & Fields

        private const string SpaceShortcut = "Space";
        private const string ShiftSpaceShortcut = "ShiftSpace";
        private const string TabShortcut = "Tab";

        #endregion

        #region .ctor

        public TemplateExpansionShortcutSettingDescriptor(string key, string category)
                : base(key, category, TemplateExpansionShortcut.ShiftSpace)
        {
        }

        #endregion

        public override Setting CreateSetting(string settingString, int version)
        {
            TemplateExpansionShortcut shortcut;

            // For example, "tab" and "TAB" both yield Tab, but " Tab" yields ShiftSpace because
            // the text is not trimmed.
            if (string.Equals(ShiftSpaceShortcut, settingString, StringComparison.OrdinalIgnoreCase))
            {
                shortcut = TemplateExpansionShortcut.ShiftSpace;
            }
            else if (string.Equals(SpaceShortcut, settingString, StringComparison.OrdinalIgnoreCase))
            {
                shortcut = TemplateExpansionShortcut.Space;
            }
            else if (string.Equals(TabShortcut, settingString, StringComparison.OrdinalIgnoreCase))
            {
                shortcut = TemplateExpansionShortcut.Tab;
            }
            else
            {
                shortcut = this.DefaultValue;
            }

            return new Setting<TemplateExpansionShortcut>(this, shortcut);
        }
    }
}
