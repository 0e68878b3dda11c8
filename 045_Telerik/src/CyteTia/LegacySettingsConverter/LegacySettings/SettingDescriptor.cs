namespace Telerik.JustCode.LegacySettingsConverter.LegacySettings
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Describes a setting and its behavior.
    /// </summary>
    public abstract class SettingDescriptor
    {
        #region Constants

        /// <summary>
        /// The default version of a setting.
        /// </summary>
        public static readonly int DefaultVersion = 1;
        #endregion

        #region Fields

        private readonly string category;

        private readonly string key;
        #endregion

        #region Ctors

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingDescriptor"/> class.
        /// </summary>
        /// <param name="key">The key of the setting.</param>
        /// <param name="category">The category of the setting.</param>
        public SettingDescriptor(string key, string category)
        {
            this.key = key;
            this.category = category;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the category of the desciptor. Descriptors can be grouped to a <see cref="Category"/>.
        /// </summary>
        /// <value>The category.</value>
        public string Category
        {
            get { return this.category; }
        }

        /// <summary>
        /// Gets the key.
        /// </summary>
        /// <value>The key.</value>
        public string Key
        {
            get { return this.key; }
        }
        /// <summary>
        /// Gets the version of the descriptor. The version is used to determine compatibility issues between
        /// different settings saved in previous versions of the <see cref="SettingDescriptor"/>.
        /// </summary>
        /// <value>
        /// The version of the descriptor.
        /// </value>
        public virtual int Version
        {
            get { return SettingDescriptor.DefaultVersion; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Creates a <see cref="Setting"/> by <paramref name="settingString"/>.
        /// </summary>
        /// <param name="settingString">The string that represents the setting in its persisted form.</param>
        /// <param name="version">
        /// The version of the setting.
        /// </param>
        /// <returns>
        /// The setting created from the string.
        /// </returns>
        public abstract Setting CreateSetting(string settingString, int version);

        /// <summary>
        /// Creates a default setting. Depending on the type of the setting this might be the default value specified
        /// in the constructor.
        /// </summary>
        /// <returns>A new instance of <see cref="Setting"/>.</returns>
        public abstract Setting CreateDefaultSetting();

        /// <summary>
        /// Determines whether a child setting is overriden by the parent setting.
        /// </summary>
        /// <param name="parentSetting">The parent setting.</param>
        /// <param name="childSetting">The child setting.</param>
        /// <returns>
        /// <c>True</c> if the child setting is overriden, <c>false</c> otherwise.
        /// </returns>
        public abstract bool IsOverriding(Setting parentSetting, Setting childSetting);
        #endregion
    }

    /// <summary>
    /// Needs to be implemented by all descriptor classes.
    /// </summary>
    /// <typeparam name="T">The data type of the setting.</typeparam>
    public abstract class SettingDescriptor<T> : SettingDescriptor
    {
        #region Fields

        private readonly T defaultValue;
        #endregion

        #region Ctors

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingDescriptor&lt;T&gt;" /> class.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="category">The category.</param>
        /// <param name="defaultValue">The default value.</param>
        public SettingDescriptor(string key, string category, T defaultValue)
            : base(key, category)
        {
            this.defaultValue = defaultValue;
        }
        #endregion

        #region Properties

        /// <summary>
        /// If value is <c>true</c> the descriptor will be serialized during <see cref="SettingsContainer.Clone"/>
        /// operation.
        /// </summary>
        public virtual bool SerializeOnClone
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the default value of the setting.
        /// </summary>
        /// <value>The default value of the setting.</value>
        public T DefaultValue
        {
            get { return this.defaultValue; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Creates a default setting with the <see cref="DefaultValue"/> that was specified in the constructor.
        /// </summary>
        /// <returns>
        /// A new setting that is initialized with the default value.
        /// </returns>
        public override Setting CreateDefaultSetting()
        {
            return new Setting<T>(this, this.DefaultValue);
        }

        /// <summary>
        /// Determines whether a child setting is overriden by the parent setting.
        /// </summary>
        /// <param name="parentSetting">The parent setting.</param>
        /// <param name="childSetting">The child setting.</param>
        /// <returns>
        /// <c>True</c> if the child setting is overriden, <c>false</c> otherwise.
        /// </returns>
        /// <exception cref="System.ArgumentException">Parent setting is not from the expected type.</exception>
        /// <exception cref="System.ArgumentException">Child setting is not from the expected type.</exception>
        public override bool IsOverriding(Setting parentSetting, Setting childSetting)
        {
            if (!(parentSetting is Setting<T>))
            {
                throw new ArgumentException("Parent setting is not from the expected type");
            }

            if (!(childSetting is Setting<T>))
            {
                throw new ArgumentException("Child setting is not from the expected type");
            }

            return !((Setting<T>)parentSetting).Value.Equals(((Setting<T>)childSetting).Value);
        }
        #endregion
    }
}
