namespace Telerik.JustCode.Services
{
    /// <summary>
    /// A menu that commands place themselves in (JustCodeCommand.DynamicMenuEntryLocations).
    /// </summary>
    public abstract class DynamicMenu
    {
    }
}
