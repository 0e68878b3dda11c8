namespace Telerik.JustCode.LegacySettingsConverter.LegacySettings
{
    /// <summary>
    /// One value of a legacy settings file, made by its descriptor.
    /// </summary>
    public abstract class Setting
    {
        protected Setting(SettingDescriptor descriptor)
        {
            this.Descriptor = descriptor;
        }

        public SettingDescriptor Descriptor { get; private set; }

        public string Key
        {
            get { return this.Descriptor.Key; }
        }
    }
}
