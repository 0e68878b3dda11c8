namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The IDE's status bar.
    /// </summary>
    public interface IStatusBarService
    {
    }
}
