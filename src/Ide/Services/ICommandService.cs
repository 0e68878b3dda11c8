namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The IDE's commands.
    /// </summary>
    public interface ICommandService
    {
    }
}
