namespace Telerik.JustCode.Settings
{
    /// <summary>
    /// An object that makes its own deep copy; SettingsDifferMerger.DeepClone uses it before any other rule.
    /// </summary>
    public interface IDeepCloneable
    {
        object DeepClone();
    }
}
