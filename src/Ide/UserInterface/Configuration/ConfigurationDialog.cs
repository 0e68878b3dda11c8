/*
 * Tracks the edits made in an options dialog. Pages register each option before changing it, and
 * the dialog keeps a deep copy of the former value. When an option's value equals that copy again,
 * the pages can unregister it. Saving first runs the queued actions, then writes the settings only
 * if something changed. After writing, it clears the tracking, reloads the settings and may start
 * the automatic sync. ApplySettings swaps in a whole settings object and forces the next save to
 * write it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CloudSync;
using Telerik.JustCode.CommonSettings;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Core;
using Telerik.JustCode.Settings.Options;
using Telerik.JustCode.UserInterface.Configuration.UI;

namespace Telerik.JustCode.UserInterface.Configuration
{
    /// <summary>
    /// The state of an open options dialog: a copy of the user settings that its pages edit, the options
    /// changed on each page with a copy of their former value, and the saving of the settings through the
    /// settings service (then, with automatic sync on, the cloud sync). The window that shows the pages is ConfigurationWindow.
    /// </summary>
    public class ConfigurationDialog : IConfigurationDialog
    {
        /// <summary>
        /// One entry per option object, compared by reference, holding the value from its first
        /// registration.
        /// </summary>
        private readonly List<ModifiedOption> modifiedOptions = new List<ModifiedOption>();
        /// <summary>
        /// Run and cleared at the start of every save, even when nothing was modified.
        /// </summary>
        private readonly List<Action> executeFirstOnSave = new List<Action>();
        /// <summary>
        /// Set by ApplySettings so a save writes the applied settings even with no tracked option;
        /// cleared after saving.
        /// </summary>
        private bool settingsApplied;

        public ConfigurationDialog(IJustCodeServiceContainer serviceContainer)
        {
            this.JustCodeServiceContainer = serviceContainer;
            this.UserSettings = serviceContainer.SettingsService.GetUserSettings();
        }

        /// <summary>
        /// Raised with the key of a page to build again (null for all pages).
        /// </summary>
        public event Action<string> PageRefreshRequested;

        /// <summary>
        /// Raised when the settings are saved with AfterSaveAction.Close.
        /// </summary>
        public event EventHandler CloseRequested;

        public IUserSettings UserSettings { get; private set; }

        public IJustCodeServiceContainer JustCodeServiceContainer { get; private set; }

        public bool HasModifiedSettings
        {
            get { return this.settingsApplied || this.modifiedOptions.Count > 0; }
        }

        public IList<Action> ExecuteFirstOnSave
        {
            get { return this.executeFirstOnSave; }
        }

        /// <summary>
        /// Registers first so the copy holds the former value, then sets the new one and drops the
        /// entry if it equals that copy. Returns true while the option stays modified.
        /// </summary>
        public bool AddOrRemoveModifiedOption<T>(ISettingsOption<T> option, T value, bool isModified, string pageKey)
        {
            this.RegisterModifiedOption(option, pageKey);
            option.Value = value;
            return !this.TryUnregisterModifiedOption(option, pageKey);
        }

        public void RegisterModifiedOption(ISettingsOption option, string pageKey)
        {
            // Only the first registration copies the value, so the copy stays the value from
            // before any edit.
            if (this.Find(option) == null)
            {
                this.modifiedOptions.Add(new ModifiedOption(option, option.DeepClone(), pageKey));
            }
        }

        public void RegisterModifiedOption<T>(ISettingsOption<T> option, string pageKey)
        {
            this.RegisterModifiedOption((ISettingsOption)option, pageKey);
        }

        public bool TryUnregisterModifiedOption<T>(ISettingsOption<T> option, string pageKey)
        {
            return this.TryUnregisterModifiedOption((ISettingsOption)option, pageKey);
        }

        public bool TryUnregisterModifiedOption(ISettingsOption option, string pageKey)
        {
            // Compares with the option's Equals against the copy. A differing option is kept and
            // gives false; a restored one is removed and gives true. An option that was never
            // registered also gives true.
            ModifiedOption modified = this.Find(option);
            if (modified != null && !option.Equals(modified.Original))
            {
                return false;
            }

            this.modifiedOptions.Remove(modified);
            return true;
        }

        /// <summary>
        /// The keys of the pages that hold modified options.
        /// </summary>
        public IEnumerable<string> ModifiedPageKeys
        {
            // A page appears once however many of its options are modified.
            get { return this.modifiedOptions.Select(o => o.PageKey).Distinct(); }
        }

        public void SaveSettings(AfterSaveAction afterSaveAction)
        {
            // Iterates a copy, so actions that add to the list do not break the loop; anything
            // added is cleared without running.
            foreach (Action action in this.executeFirstOnSave.ToList())
            {
                action();
            }

            this.executeFirstOnSave.Clear();
            if (this.HasModifiedSettings)
            {
                // After writing, the modified flags are reset and UserSettings is reloaded from
                // the service, so later edits work on a fresh copy.
                this.JustCodeServiceContainer.SettingsService.SaveUserSettings(this.UserSettings);
                foreach (ModifiedOption modified in this.modifiedOptions)
                {
                    modified.Option.IsModified = false;
                }

                this.modifiedOptions.Clear();
                this.settingsApplied = false;
                this.UserSettings = this.JustCodeServiceContainer.SettingsService.GetUserSettings();
                this.SyncAutomatically();
            }

            // The close request is raised whether or not anything was saved.
            if (afterSaveAction == AfterSaveAction.Close && this.CloseRequested != null)
            {
                this.CloseRequested(this, EventArgs.Empty);
            }
        }

        public void ApplySettings(IUserSettings userSettings)
        {
            // Earlier tracked options are dropped, since they belong to the replaced settings;
            // every page is then refreshed with a null key.
            this.UserSettings = userSettings;
            this.modifiedOptions.Clear();
            this.settingsApplied = true;
            this.RefreshPage(null);
        }

        public void RefreshPage(string pageKey)
        {
            if (this.PageRefreshRequested != null)
            {
                this.PageRefreshRequested(pageKey);
            }
        }

        /// <summary>
        /// With automatic sync on, syncs the saved settings with the cloud in the background.
        /// </summary>
        private void SyncAutomatically()
        {
            IAutomaticSettingsSyncService automaticSettingsSyncService = this.JustCodeServiceContainer.AutomaticSettingsSyncService;
            // Reads the switch from the settings just reloaded after the save, and needs the sync
            // service to be present.
            if (automaticSettingsSyncService != null && this.UserSettings.GetSettingObject<CloudSyncSettings>().EnableAutomaticSync.Value)
            {
                automaticSettingsSyncService.SyncJustCodeSettings();
            }
        }

        private ModifiedOption Find(ISettingsOption option)
        {
            // Uses reference identity here, since Equals compares option values.
            return this.modifiedOptions.FirstOrDefault(o => ReferenceEquals(o.Option, option));
        }

        private class ModifiedOption
        {
            public ModifiedOption(ISettingsOption option, ISettingsOption original, string pageKey)
            {
                this.Option = option;
                this.Original = original;
                this.PageKey = pageKey;
            }

            public ISettingsOption Option { get; private set; }

            public ISettingsOption Original { get; private set; }

            public string PageKey { get; private set; }
        }
    }
}
