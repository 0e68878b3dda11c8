/*
 * Wraps one IDE settings backup for editing in the backup list: either a new backup about to be
 * saved or an existing one loaded from the cloud. A new backup has no version, edition or id yet,
 * so these read as null, null and -1. The manager uses that -1 to tell a new backup apart from a
 * rename.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Telerik.JustCode.CloudSync.Interface.Data;
using Telerik.JustCode.CommonSettings;

namespace Telerik.JustCode.CloudSync.Options
{
    internal sealed class VisualStudioBackupSettingsViewModel : IBackupSettingsViewModel, INotifyPropertyChanged
    {
        private static readonly int maximumNameLength = 64;

        private readonly VsBackupSettings backupSetting;
        private readonly bool isNew;

        /// <summary>
        /// The name at load time, compared in IsModified; it stays null for a new backup.
        /// </summary>
        private readonly string initialName;

        public VisualStudioBackupSettingsViewModel()
        {
            this.backupSetting = new VsBackupSettings() ;         
            this.isNew = true;
        }

        public VisualStudioBackupSettingsViewModel(VsBackupSettings backupSettings)
        {
            backupSetting = backupSettings;
            this.initialName = backupSettings.Name;
        }

        public IBackupSettings BackupSettings
        {
            get { return this.backupSetting; }
        }

        public bool IsNew
        {
            get { return this.isNew; }
        }

        public bool IsModified
        {
            // Example: a backup loaded as "Work" and renamed "work" counts as modified, because
            // the comparison is ordinal and case-sensitive. A new backup never counts as modified.
            get { return !this.isNew && !String.Equals( this.initialName, this.Name, StringComparison.Ordinal ); }
        }

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region IBackupSettingsViewModel Members

        public string Name
        {
            get { return this.backupSetting.Name; }
            set
            {
                // Null, empty and longer-than-64 names throw before the wrapped settings are
                // touched, so a failed set keeps the old name and raises no notification.
                if (string.IsNullOrEmpty( value ))
                {
                    throw new ArgumentException( "Settings name cannot be empty" );
                }
                if (value.Length > maximumNameLength)
                {
                    throw new ArgumentException( "Settings name cannot be longer than 64 symbols" );
                }
                this.backupSetting.Name = value;
                OnPropertyChanged("Name");
            }
        }

        public string Version
        {
            get { return IsNew ? null : backupSetting.Version.VsMajorVersion.ToString(); }
        }

        public string Edition
        {
            get { return IsNew ? null : backupSetting.Version.VsEdition; }
        }

        public int SettingId
        {
            get { return IsNew ? -1 : this.backupSetting.SettingsId; }
        }
        #endregion

        private void OnPropertyChanged(string name)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
