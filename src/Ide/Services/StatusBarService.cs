using System.ComponentModel.Composition;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The IDE's status bar; the parts ask for it, none calls it yet.
    /// </summary>
    [Export(typeof(IStatusBarService))]
    public class StatusBarService : IStatusBarService
    {
    }
}
