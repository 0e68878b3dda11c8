using System.ComponentModel.Composition;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The IDE's commands; the parts ask for it, none calls it yet.
    /// </summary>
    [Export(typeof(ICommandService))]
    public class CommandService : ICommandService
    {
    }
}
