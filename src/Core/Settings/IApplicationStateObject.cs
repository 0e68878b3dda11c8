namespace Telerik.JustCode.Settings
{
    /// <summary>
    /// An object stored in the application state file. Exported to MEF under this type to be registered.
    /// </summary>
    public interface IApplicationStateObject
    {
    }
}
