namespace Telerik.JustCode.LegacySettingsConverter.LegacySettings
{
    /// <summary>
    /// A legacy setting with its typed value.
    /// </summary>
    public class Setting<T> : Setting
    {
        public Setting(SettingDescriptor descriptor, T value)
            : base(descriptor)
        {
            this.Value = value;
        }

        public T Value { get; set; }
    }
}
