/*
 * Tells SettingsChanged handlers of ISettingsService which group of settings changed; the value is
 * fixed once constructed.
 */
using System;

namespace Telerik.JustCode.Settings
{
    public class SettingsChangedEventArgs : EventArgs
    {
        public SettingsChangedEventArgs(SettingsChangedArgs changedSettings)
        {
            this.ChangedSettings = changedSettings;
        }

        public SettingsChangedArgs ChangedSettings { get; private set; }
    }
}
