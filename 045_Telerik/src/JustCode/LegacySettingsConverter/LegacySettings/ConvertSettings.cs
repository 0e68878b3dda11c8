/*
 * Loads a settings XML file into typed settings, matching each stored entry to a descriptor by its
 * element name. The file constructor calls LoadSettings, which reads the root's MergeSettings and
 * Version attributes. LoadCategory then recurses through "category" elements to build
 * backslash-joined category paths and passes every other child to LoadSetting. LoadSetting parses
 * an entry with its descriptor and falls back to the default on an exception, while entries with
 * no descriptor go to a separate collection. Lookups add a default setting for a registered key
 * the file lacked, so reading can grow the collection.
 */
using System;
using Telerik.JustCode.Logging;
using System.Linq;
using System.IO;
using System.Reflection;
using Telerik.JustCode.TestRunner.UserInterface;
using Telerik.JustCode.TestRunner.UserInterface.Settings.ViewModel.SettingTypes;
using Telerik.JustCode.CodeNavigation.Data;
using Telerik.JustCode.CommonSettings.Data;
using Telerik.JustCode.ModuleSettings.Data.Settings;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Data.ExtendedData;
using Telerik.JustCode.StructuralHighlighting.Data.TagNames;
using Telerik.JustCode.CommonLanguageModel.Data.Expressions.InstanceExpressions;
using Telerik.JustCode.TemplatesSettings.Data.EF;
using Telerik.JustCode.TemplatesSettings.Data.EF.Article;
using Telerik.JustCode.TemplatesSettings.Data.EF.Markdown;
using Telerik.JustCode.TemplatesSettings.Data.EF.VirtualMembers;
using Telerik.JustCode.TemplatesSettings.Data.Infrastructure.Settings;
using Telerik.JustCode.CommonSettings;
using System.Collections.Generic;

namespace Telerik.JustCode.LegacySettingsConverter.LegacySettings
{	
    internal class Settings : ISettings
    {
        public static readonly string UserSettingsFileName = "userConfiguration.xml";
        /// <summary>
        /// Joins nested category names in MergeCategory, so "Editor" inside "General" becomes
        /// "General\Editor".
        /// </summary>
        public static readonly string CategoryDelimiterSymbol = "\\";
        /// <summary>
        /// Holds only settings whose key has a descriptor: those parsed from the file plus defaults
        /// added later by lookups or FillValues.
        /// </summary>
        private SettingCollection settingCollection;
        /// <summary>
        /// Entries whose element name matched no descriptor, kept with their category path;
        /// GetSetting and TryGetSetting never look here.
        /// </summary>
        private SettingCollection noDescriptorSettingCollection;
        private readonly SettingDescriptorCollection settingDescriptors;
        /// <summary>
        /// Stays null for the constructors that take no file.
        /// </summary>
        private readonly FileInfo settingsFile;

        public Settings(SettingDescriptorCollection settingDescriptors)
            : this(settingDescriptors, new SettingCollection())
        {

        }

        /// <summary>
        /// The given collection becomes the live backing store, so changes made here show in the
        /// caller's collection. No file is read, so MergeSettings stays false and Version stays
        /// null.
        /// </summary>
        public Settings(SettingDescriptorCollection settingDescriptors, SettingCollection settingValues)
        {
            this.settingDescriptors = settingDescriptors;
            this.settingCollection = settingValues;
            this.noDescriptorSettingCollection = new SettingCollection();
        }

        public Settings(string path, SettingDescriptorCollection settingDescriptors)
            : this(new FileInfo(path), settingDescriptors)
        {
        }

        /// <summary>
        /// Both collections must exist before LoadSettings runs, because loading adds to them. A
        /// malformed file makes XmlDocument.Load throw out of this constructor.
        /// </summary>
        public Settings(FileInfo settingsFile, SettingDescriptorCollection settingDescriptors)
        {
            this.settingCollection = new SettingCollection();
            this.noDescriptorSettingCollection = new SettingCollection();
            this.settingDescriptors = settingDescriptors;
            this.settingsFile = settingsFile;
            LoadSettings();
        }

        public FileInfo SettingsFile
        {
            get { 
                return this.settingsFile; 
            }
        }

        public SettingCollection SettingValues
        {
            get { 
                return this.settingCollection; }
            set { 
                this.settingCollection = value; 
            }
        }

        public Telerik.JustCode.Settings.SettingDescriptorCollection SettingDescriptors
        {
            get { 
                return this.settingDescriptors; 
            }
        }

        protected SettingCollection NoDescriptorSettingCollection
        {
            get { 
                return this.noDescriptorSettingCollection; }
            set { 
                this.noDescriptorSettingCollection = value; 
            }
        }

        /// <summary>
        /// True when the root has no MergeSettings attribute or one that is not a valid bool; false
        /// only when the attribute parses as false, or when no file was loaded.
        /// </summary>
        public bool MergeSettings
        {
            get;
            private set;
        }

        /// <summary>
        /// Text of the root "Version" attribute, "1.0" when absent, and null when no file was
        /// loaded.
        /// </summary>
        public string Version
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns false both for an unknown key and for a stored setting that is not a
        /// Setting&lt;T&gt;. In the second case a default may already have been added by
        /// TryGetSetting.
        /// </summary>
        public bool TryGetSettingValue<T>(string key, out T value)
        {
            Setting setting;
            bool tryGetSettingResult = this.TryGetSetting(key, out setting);
            if (tryGetSettingResult)
            {
                Setting<T> typedSetting = setting as Setting<T>;
                if (typedSetting != null)
                {
                    value = typedSetting.Value;
                    return true;
                }
            }
            value = default(T);
            return false;
        }

        /// <summary>
        /// Checks the stored collection first, then creates, stores and returns the descriptor's
        /// default, so a second call finds the stored one. Only a key with no descriptor gives
        /// false and null.
        /// </summary>
        public bool TryGetSetting(string key, out Setting setting)
        {
            Setting settingAux = this.settingCollection.GetSetting(key);
            if (settingAux != null)
            {
                setting = settingAux;
                return true;
            }

            if (settingDescriptors.Contains(key))
            {
                Setting defaultSetting = settingDescriptors[key].CreateDefaultSetting();
                settingCollection.Add(defaultSetting);
                setting = defaultSetting;
                return true;
            }
            setting = null;
            return false;
        }

        /// <summary>
        /// Same lookup order as TryGetSetting, but an unregistered key throws ArgumentException
        /// instead of returning false.
        /// </summary>
        public Setting GetSetting(string key)
        {
            Setting setting = this.settingCollection.GetSetting(key);
            if (setting != null)
            {
                return setting;
            }
            if (settingDescriptors.Contains(key))
            {
                Setting defaultSetting = settingDescriptors[key].CreateDefaultSetting();
                settingCollection.Add(defaultSetting);
                return defaultSetting;
            }
            throw new ArgumentException("A setting with this key is not registered. Key:" + key);
        }

        public Setting<T> GetSetting<T>(SettingDescriptor descriptor)
        {
            return GetSetting<T>(descriptor.Key);
        }

        /// <summary>
        /// Returns null when the setting exists but was created with a different value type.
        /// </summary>
        public Setting<T> GetSetting<T>(string key)
        {
            return GetSetting(key) as Setting<T>;
        }

        /// <summary>
        /// T must match the type the descriptor creates; otherwise GetSetting&lt;T&gt; yields null
        /// and reading Value throws NullReferenceException.
        /// </summary>
        public T GetSettingValue<T>(string key)
        {
            Setting<T> setting = GetSetting<T>(key);
            return setting.Value;
        }

        public T GetSettingValue<T>(SettingDescriptor descriptor)
        {
            return GetSettingValue<T>(descriptor.Key);
        }

        /// <summary>
        /// Changes the stored Setting object in place, creating it from the default first if
        /// needed. An unregistered key throws ArgumentException.
        /// </summary>
        public void SetSettingValue<T>(string key, T value)
        {
            Setting<T> setting = GetSetting<T>(key);
            setting.Value = value;
        }

        public void SetSettingValue<T>(SettingDescriptor descriptor, T value)
        {
            SetSettingValue<T>(descriptor.Key, value);
        }

        protected SettingDescriptorCollection Descriptors
        {
            get { return settingDescriptors; }
        }

        /// <summary>
        /// Hands the whole setting to the collection's SetSetting; WritableSettings exposes this
        /// publicly.
        /// </summary>
        internal void SetSettingInternal(Setting setting)
        {
            settingCollection.SetSetting(setting);
        }

        /// <summary>
        /// Adds a default for every descriptor that has no stored entry, leaving existing values
        /// untouched, so afterwards every descriptor key has a setting.
        /// </summary>
        public void FillValues()
        {
            foreach (SettingDescriptor descriptor in this.settingDescriptors)
            {
                if (!this.SettingValues.Contains(descriptor.Key))
                {
                    this.SettingValues.Add(descriptor.CreateDefaultSetting());
                }
            }
        }

        private void LoadSettings()
        {
            // A missing or zero-length file leaves both collections empty and the root properties
            // unset.
            if (settingsFile.Exists && settingsFile.Length > 0)
            {
                System.Xml.XmlDocument settingsXmlDocument = new System.Xml.XmlDocument();
                settingsXmlDocument.Load(settingsFile.FullName);
                // The document element is treated as the root. A node without an attribute
                // collection gets MergeSettings true and Version "1.0".
                if (settingsXmlDocument.DocumentElement.Attributes == null)
                {
                    MergeSettings = true;
                    this.Version = "1.0";
                }
                else
                {
                    System.Xml.XmlAttribute mergeAttribute = settingsXmlDocument.DocumentElement.Attributes["MergeSettings"];
                    if (mergeAttribute == null)
                    {
                        MergeSettings = true;
                    }
                    else
                    {
                        bool mergeSettingsAux = false;
                        // A value that is not "true" or "false" in any letter case, such as "yes",
                        // falls through to true.
                        if (bool.TryParse(mergeAttribute.Value, out mergeSettingsAux))
                        {
                            MergeSettings = mergeSettingsAux;
                        }
                        else
                        {
                            MergeSettings = true;
                        }
                    }

                    System.Xml.XmlAttribute versionAttribute = settingsXmlDocument.DocumentElement.Attributes["Version"];
                    if (versionAttribute == null)
                    {
                        this.Version = "1.0";
                    }
                    else
                    {
                        this.Version = versionAttribute.Value;
                    }
                }
                // The root starts with an empty category, so its direct entries have no category
                // prefix.
                LoadCategory(settingsXmlDocument.DocumentElement, string.Empty);
            }
        }

        /// <summary>
        /// Walks one level of children and recurses into each category element. For example,
        /// &lt;category name="A"&gt;&lt;category
        /// name="B"&gt;&lt;X/&gt;&lt;/category&gt;&lt;/category&gt; loads X under "A\B".
        /// </summary>
        private void LoadCategory(System.Xml.XmlNode categoryNode, string category)
        {
            foreach (System.Xml.XmlNode node in categoryNode.ChildNodes)
            {
                // Matches "category", "Category" and so on. A category with no name attribute
                // passes its parent path through unchanged.
                if (string.Equals("category", node.Name, StringComparison.OrdinalIgnoreCase))
                {
                    string innerCategoryName = string.Empty;
                    System.Xml.XmlAttribute nameAttrib = node.Attributes["name"];
                    if (nameAttrib != null)
                    {
                        innerCategoryName = nameAttrib.Value;
                    }
                    string mergedCategory = MergeCategory(category, innerCategoryName);
                    LoadCategory(node, mergedCategory);
                }
                else
                {
                    // Any child that is not a category, whatever its node type, is treated as a
                    // setting.
                    LoadSetting(node, category);
                }
            }
        }

        /// <summary>
        /// An empty side returns the other unchanged: ("", "B") gives "B", ("A", "") gives "A", and
        /// ("A", "B") gives "A\B".
        /// </summary>
        private string MergeCategory(string parent, string child)
        {
            if (string.IsNullOrEmpty(parent))
            {
                return child;
            }
            if (string.IsNullOrEmpty(child))
            {
                return parent;
            }

            return parent + CategoryDelimiterSymbol + child;
        }

        /// <summary>
        /// The element name is the key and its inner text is the stored value; the version is read
        /// before the descriptor lookup because both branches need it.
        /// </summary>
        private void LoadSetting(System.Xml.XmlNode settingNode, string category)
        {
            int version = GetSettingVersion(settingNode);
            if (settingDescriptors.Contains(settingNode.Name))
            {
                SettingDescriptor settingDescriptor = settingDescriptors[settingNode.Name];
                Setting setting = null;
                // A parse failure is logged and replaced with the descriptor's default, so one
                // broken entry does not stop the rest of the file from loading.
                try
                {
                    setting = settingDescriptor.CreateSetting(settingNode.InnerText, version);
                }
                catch (Exception ex)
                {
                    Common.Logger.LogException(ex);

                    setting = settingDescriptor.CreateDefaultSetting();
                }
                settingCollection.Add(setting);
            }
            else
            {
                // Unknown entries are kept as raw text under their name, category and version, so
                // they are not lost even though no typed access exists for them.
                if (!string.IsNullOrEmpty(settingNode.Name))
                {
                    MissingDescriptorStringSettingDescriptor noDescriptorSetting = new MissingDescriptorStringSettingDescriptor(settingNode.Name, category, string.Empty, version);
                    Setting noDescriptorSettingValue = noDescriptorSetting.CreateSetting(settingNode.InnerText, version);
                    noDescriptorSettingCollection.Add(noDescriptorSettingValue);
                }
            }
        }

        /// <summary>
        /// Reads the lowercase "version" attribute, unlike the root's "Version". For example,
        /// version="3" gives 3, while a missing attribute or version="x" gives
        /// SettingDescriptor.DefaultVersion.
        /// </summary>
        private int GetSettingVersion(System.Xml.XmlNode settingNode)
        {
            System.Xml.XmlAttribute attribute = settingNode.Attributes == null ? null : settingNode.Attributes["version"];
            if (attribute != null)
            {
                string attributeValue = attribute.Value;
                int version;
                if (int.TryParse(attributeValue, out version))
                {
                    return version;
                }
            }
            return SettingDescriptor.DefaultVersion; // default version;
        }
    }

    internal static class SettingsHelper
    {
        /// <summary>
        /// Gathers every public static field of the type whose value is a SettingDescriptor. Null
        /// fields and fields of other types, such as strings, are skipped, and instance or
        /// non-public fields are never read.
        /// </summary>
        public static SettingDescriptorCollection GetSettingDescriptorsFromType(Type type)
        {
            SettingDescriptorCollection descriptors = new SettingDescriptorCollection();
            FieldInfo[] fields = type.GetFields(BindingFlags.Static | BindingFlags.Public);
            foreach (FieldInfo field in fields)
            {
                object value = field.GetValue(null);
                SettingDescriptor descriptor = value as SettingDescriptor;
                if (descriptor != null)
                {
                    descriptors.Add(descriptor);
                }
            }

            return descriptors;
        }
    }

    /// <summary>
    /// Stored lists older than version 4 are not parsed at all.
    /// </summary>
    internal class ToDoItemPatternListSettingDescriptor : SerializableSettingDescriptor<List<ToDoItemPattern>>
    {
        private const int CurrentVersion = 4;

        public override int Version
        {
            get
            {
                return 4;
            }
        }

        public ToDoItemPatternListSettingDescriptor(string key, string category, List<ToDoItemPattern> defaultValue)
            : base(key, category, defaultValue)
        {
        }

        public override Setting CreateSetting(string settingString, int version)
        {
            // An entry saved with version 3 gets the default pattern list, while version 4 or
            // higher is deserialized by the base descriptor.
            if (CurrentVersion > version)
            {
                return new Setting<List<ToDoItemPattern>>(this, DefaultValue);
            }

            return base.CreateSetting(settingString, version);
        }
    }

    internal class WarningDisplayOptionSettingDescriptor : EnumSettingDescriptor<WarningDisplayOption>
    {
        public WarningDisplayOptionSettingDescriptor(string key, string category, WarningDisplayOption defaultValue) : base(key, category, defaultValue)
        {
        }
    }

	/// <summary>
	/// A Settings subclass that also holds a machine-wide named mutex and lets callers replace
	/// whole settings.
	/// </summary>
	internal class WritableSettings : Settings
    {
        private Settings parentSettings;

        private const string appGuid = "16037688-8367-4259-90C0-321787F1E13F";
        /// <summary>
        /// The "Global\" prefix places the mutex in the global namespace, so every session on the
        /// machine opens the same object.
        /// </summary>
        private const string mutexName = @"Global\16037688-8367-4259-90C0-321787F1E13F";

        private readonly System.Threading.Mutex mutex;

        public WritableSettings(SettingDescriptorCollection descriptors, Settings parentSettings)
            : base(descriptors)
        {
            ParentSettings = parentSettings;
            this.mutex = this.CreateMutex();
        }

        public WritableSettings(FileInfo settingsFile, SettingDescriptorCollection descriptors, Settings parentSettings)
            : base(settingsFile, descriptors)
        {
            ParentSettings = parentSettings;
            this.mutex = this.CreateMutex();
        }
        
        /// <summary>
        /// Opens the named mutex, or creates it if it does not exist, without taking ownership
        /// (initiallyOwned is false). The rule grants the world SID full control, so processes
        /// under other accounts can open it too. Whether it was newly created is ignored.
        /// </summary>
        private System.Threading.Mutex CreateMutex()
        {
            var sid = new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.WorldSid, null);
            var mutexsecurity = new System.Security.AccessControl.MutexSecurity();
            mutexsecurity.AddAccessRule(new System.Security.AccessControl.MutexAccessRule(sid, System.Security.AccessControl.MutexRights.FullControl, System.Security.AccessControl.AccessControlType.Allow));

            bool createdNew;
            return new System.Threading.Mutex(false, mutexName, out createdNew, mutexsecurity);
        }

        /// <summary>
        /// Write-only. A null value is replaced with an empty Settings over the same descriptors,
        /// so the field is never null after construction.
        /// </summary>
        internal Settings ParentSettings
        {
            set
            {
                if (value == null)
                {
                    this.parentSettings = new Settings(this.Descriptors);
                }
                else
                {
                    parentSettings = value;
                }
            }
        }
        
        /// <summary>
        /// Public entry point for replacing a whole setting object rather than only its Value.
        /// </summary>
        public void SetSetting(Setting setting)
        {
            SetSettingInternal(setting);
        }
    }
}
