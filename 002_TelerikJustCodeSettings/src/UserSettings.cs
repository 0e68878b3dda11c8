/*
 * Holds a user's settings as one object per setting type, raw XML nodes stored by element name,
 * and version information. Instances can be deep cloned. They also take part in
 * SettingsDifferMerger diff and merge through custom strategy methods that treat the typed objects
 * and the XML nodes as separate dictionaries. Setting objects are keyed by their runtime type, so
 * each lookup needs the exact concrete type.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Telerik.JustCode.Settings.Collections;
using System.Linq;
using System.Collections.ObjectModel;

namespace Telerik.JustCode.Settings
{
    public class UserSettings : IUserSettings, ICustomDiffMergeStrategy, IDeepCloneable, IUserSettingsCollectionProvider
    {
        /// <summary>
        /// Creates new instance of UserSettings.
        /// </summary>
        public UserSettings()
        {
            this.settingObjects = new CustomDiffMergeDictionary<Type, IUserSettingsObject>();
            this.unknownSettingObjects = new CustomDiffMergeDictionary<string, XmlNode>();
            this.versionInfo = new SettingsVersion();
        }

        /// <summary>
        /// Keyed by each setting object's concrete runtime type, as written by SetSettingObject.
        /// </summary>
        private CustomDiffMergeDictionary<Type, IUserSettingsObject> settingObjects;

        /// <summary>
        /// Raw XML nodes stored by element name through SetUnknownSettingObject.
        /// </summary>
        private CustomDiffMergeDictionary<string, XmlNode> unknownSettingObjects;

        private SettingsVersion versionInfo;

        /// <summary>
        /// Gets or sets the version information for the settings.
        /// </summary>
        public ISettingsVersion VersionInfo
        {
            get
            {
                return this.versionInfo;
            }
            internal set
            {
                // The setter casts, so only SettingsVersion instances can be assigned; any other
                // ISettingsVersion implementation raises InvalidCastException.
                this.versionInfo = (SettingsVersion)value;
            }
        }

        /// <summary>
        /// Creates a copy of the current instance.
        /// </summary>
        public object DeepClone()
        {
            var result = new UserSettings();
            // The cloned version keeps the source's timestamp, because SettingsVersion.Clone
            // copies it.
            result.versionInfo = (SettingsVersion)this.versionInfo.Clone();
            foreach (var setting in this.settingObjects)
            {
                // Setting objects are deep cloned, while the XML nodes below are added by
                // reference, so the clone and the source share those nodes.
                result.settingObjects.Add(setting.Key, Core.SettingsDifferMerger.DeepClone(setting.Value));
            }

            foreach (var unknownSettingObject in this.unknownSettingObjects)
            {
                result.unknownSettingObjects.Add(unknownSettingObject.Key, unknownSettingObject.Value);
            }

            return result;
        }

        /// <summary>
        /// Gets all setting objects.
        /// </summary>
        ReadOnlyCollection<IUserSettingsObject> IUserSettingsCollectionProvider.UserSettingsObjects 
        {
            get 
            {
                // Builds a new list on each call, so later changes to the settings do not show in
                // a collection already returned.
                return new ReadOnlyCollection<IUserSettingsObject>(this.settingObjects.Values.ToList());
            }
        }

        /// <summary>
        /// Gets the setting object of the given type.
        /// </summary>
        /// <typeparam name="T">The type of the setting object.</typeparam>
        /// <returns>The setting object.</returns>
        public T GetSettingObject<T>() where T : IUserSettingsObject
        {
            // Looks up by the exact type T, so an object stored under a more derived runtime type
            // is not found through a base type.
            return (T) GetSettingObject(typeof (T));
        }

        /// <summary>
        /// Tries to get the setting object of the given type.
        /// </summary>
        /// <typeparam name="T">The type of the setting object.</typeparam>
        /// <param name="userSetting">The setting instance if such exists.</param>
        public bool TryGetSettingObject<T>(out IUserSettingsObject userSetting) where T : IUserSettingsObject
        {
            return this.settingObjects.TryGetValue(typeof (T), out userSetting);
        }

        internal bool TryGetSettingObject(Type t, out IUserSettingsObject userSetting)
        {
            return this.settingObjects.TryGetValue(t, out userSetting);
        }

        internal IUserSettingsObject GetSettingObject(Type t)
        {
            return this.settingObjects[t];
        }

        internal void SetSettingObject(IUserSettingsObject value)
        {
            // The key is the object's runtime type, the same key that TryGetSettingObject(Type)
            // and GetSettingObject(Type) expect.
            this.settingObjects[value.GetType()] = value;
        }

        internal void SetUnknownSettingObject(string elementName, XmlNode doc)
        {
            this.unknownSettingObjects[elementName] = doc;
        }

        internal IEnumerable<KeyValuePair<string, XmlNode>> GetAllUnknownSettingObjects()
        {
            // Returns the stored dictionary itself as a sequence, not a copy.
            return this.unknownSettingObjects;
        }

        #region ICustomDiffMergeStrategy implementation

        /// <summary>
        /// Diffs the original argument against this instance, once for each dictionary. A null diff
        /// for a dictionary counts as equal and is replaced by an empty dictionary. The whole
        /// result is null only when both dictionaries are equal. For example, if only one XML node
        /// differs, the result holds no setting objects and one XML entry. The result carries fresh
        /// version info, not that of either input.
        /// </summary>
        object ICustomDiffMergeStrategy.DiffWith(object original)
        {
            var result = new UserSettings();
            bool isSettingsEqual = false;
            result.settingObjects = (CustomDiffMergeDictionary<Type, IUserSettingsObject>)Core.SettingsDifferMerger.Diff(((UserSettings)original).settingObjects, this.settingObjects);
            if (result.settingObjects == null)
            {
                isSettingsEqual = true;
                result.settingObjects = new CustomDiffMergeDictionary<Type, IUserSettingsObject>();
            }

            bool isUnknownSettingsEqual = false;
            result.unknownSettingObjects = (CustomDiffMergeDictionary<string, XmlNode>)Core.SettingsDifferMerger.Diff(((UserSettings)original).unknownSettingObjects, this.unknownSettingObjects);
            if (result.unknownSettingObjects == null)
            {
                isUnknownSettingsEqual = true;
                result.unknownSettingObjects = new CustomDiffMergeDictionary<string, XmlNode>();
            }

            return (isSettingsEqual && isUnknownSettingsEqual) ? null : result;
        }

        /// <summary>
        /// Merges this instance's dictionaries with the other's; the result gets fresh version info
        /// rather than either input's.
        /// </summary>
        object ICustomDiffMergeStrategy.MergeWith(object other)
        {
            return new UserSettings
            {
                settingObjects = (CustomDiffMergeDictionary<Type, IUserSettingsObject>)Core.SettingsDifferMerger.Merge(this.settingObjects, ((UserSettings)other).settingObjects),
                unknownSettingObjects = (CustomDiffMergeDictionary<string, XmlNode>)Core.SettingsDifferMerger.Merge(this.unknownSettingObjects, ((UserSettings)other).unknownSettingObjects)
            };
        }

        #endregion ICustomDiffMergeStrategy implementation
    }
}
