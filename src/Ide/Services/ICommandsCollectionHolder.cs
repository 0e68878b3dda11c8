namespace Telerik.JustCode.Services
{
    /// <summary>
    /// A command that holds the commands of its own sub-menu.
    /// </summary>
    public interface ICommandsCollectionHolder
    {
        JustCodeCommandCollection Commands { get; }
    }
}
