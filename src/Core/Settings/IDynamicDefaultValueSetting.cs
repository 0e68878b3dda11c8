namespace Telerik.JustCode.Settings
{
    /// <summary>
    /// A settings object with fields marked <see cref="DymanicDefaultValueAttribute"/>, whose default values
    /// come from an <see cref="IDefaultValueProvider"/>.
    /// </summary>
    public interface IDynamicDefaultValueSetting
    {
    }
}
