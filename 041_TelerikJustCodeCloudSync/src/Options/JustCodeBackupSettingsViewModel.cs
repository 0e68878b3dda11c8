/*
 * Wraps one named backup of extension settings for editing in the UI. It tells a backup being
 * created apart from one loaded from the cloud. A new backup reports no versions and an id of -1.
 * A loaded backup is modified only once its name differs from the name it had on load. Name edits
 * are checked and written straight into the wrapped settings object.
 */
using System;
using System.ComponentModel;
using Telerik.JustCode.CloudSync.Interface.Data;
namespace Telerik.JustCode.CloudSync.Options
{
    internal sealed class JustCodeBackupSettingsViewModel : IBackupSettingsViewModel, INotifyPropertyChanged
    {
        #region Fields
        private readonly JustCodeBackupSettings backupSetting;
        /// <summary>
        /// Set only by the parameterless constructor. Version, id and modification queries all
        /// branch on it.
        /// </summary>
        private readonly bool isNew;
        /// <summary>
        /// Stays null for a new backup, because IsModified never compares it in that case.
        /// </summary>
        private readonly string initialName;
        #endregion
        #region Constructors
        public JustCodeBackupSettingsViewModel()
        {
            this.backupSetting = new JustCodeBackupSettings();
            this.isNew = true;
        }
        public JustCodeBackupSettingsViewModel(JustCodeBackupSettings backupSetting)
        {
            this.backupSetting = backupSetting;
            this.initialName = backupSetting.Name;
        }
        #endregion
        #region Event
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
        #region Properties
        public IBackupSettings BackupSettings
        {
            get { return this.backupSetting; }
        }
        public bool IsNew
        {
            get { return isNew; }
        }
        public bool IsModified
        {
            get
            {
                // A new backup is never modified. For a loaded one named "A", renaming to "B"
                // makes this true, and renaming back to "A" makes it false again.
                return !isNew && !string.Equals(this.initialName, this.Name);
            }
        }
        public string Name
        {
            get { return this.backupSetting.Name; }
            set
            {
                // Null and empty names are rejected with an exception, and the wrapped name stays
                // unchanged.
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentException("Settings name cannot be empty");
                }
                // The limit is inclusive: 64 characters pass and 65 throw.
                if (value.Length > maximumNameLength)
                {
                    throw new ArgumentException("Settings name cannot be longer than 64 symbols");
                }
                this.backupSetting.Name = value;
                OnPropertyChanged("Name");
            }
        }
        public string JustCodeVersion
        {
            get
            {
                if (!isNew)
                {
                    return this.backupSetting.Version.JustCodeVersion;
                }
                return null;
            }
        }
        public string SettingsVersion
        {
            get
            {
                if (!isNew)
                {
                    return this.backupSetting.Version.SettingsVersion;
                }
                return null;
            }
        }
        public int SettingId
        {
            get
            {
                if (!isNew)
                {
                    return this.backupSetting.SettingsId;
                }
                // A new backup has no server id yet, so -1 marks it as unsaved.
                return -1;
            }
        }
        #endregion
        #region Private Methods
        private void OnPropertyChanged(string name)
        {
            // The handler is copied first, so a subscriber leaving between the null check and the
            // call cannot cause a null invocation.
            PropertyChangedEventHandler eventHandler = PropertyChanged;
            if (eventHandler != null)
            {
                eventHandler(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
        #region Private Static Readonly Fields
        private static readonly int maximumNameLength = 64;
        #endregion        
    }
}
