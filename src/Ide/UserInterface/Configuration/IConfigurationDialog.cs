using System;
using System.Collections.Generic;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Options;
using Telerik.JustCode.UserInterface.Configuration.UI;

namespace Telerik.JustCode.UserInterface.Configuration
{
    /// <summary>
    /// The open options dialog as its pages see it: the copy of the user settings that the pages edit, and
    /// the options they have changed, per page.
    /// </summary>
    public interface IConfigurationDialog
    {
        IUserSettings UserSettings { get; }

        IJustCodeServiceContainer JustCodeServiceContainer { get; }

        bool HasModifiedSettings { get; }

        /// <summary>
        /// Actions run before the settings are saved, in order, once.
        /// </summary>
        IList<Action> ExecuteFirstOnSave { get; }

        /// <summary>
        /// Sets the option to <paramref name="value"/> and returns whether it now differs from the value it
        /// had when the dialog opened; the option is kept as modified on the page until it is set back.
        /// </summary>
        bool AddOrRemoveModifiedOption<T>(ISettingsOption<T> option, T value, bool isModified, string pageKey);

        /// <summary>
        /// Keeps the option as modified on the page, with a copy of the value it has now, before it changes.
        /// </summary>
        void RegisterModifiedOption(ISettingsOption option, string pageKey);

        void RegisterModifiedOption<T>(ISettingsOption<T> option, string pageKey);

        /// <summary>
        /// Stops keeping the option as modified when it is back at the value it had when it was registered;
        /// true when it is no longer kept.
        /// </summary>
        bool TryUnregisterModifiedOption(ISettingsOption option, string pageKey);

        bool TryUnregisterModifiedOption<T>(ISettingsOption<T> option, string pageKey);

        void SaveSettings(AfterSaveAction afterSaveAction);

        /// <summary>
        /// Puts the given settings in the place of the edited copy; they are saved with the dialog.
        /// </summary>
        void ApplySettings(IUserSettings userSettings);

        void RefreshPage(string pageKey);
    }
}
