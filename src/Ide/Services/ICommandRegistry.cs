using System.Collections.Generic;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The product's commands that are IDE commands, as the application core mapped them.
    /// </summary>
    public interface ICommandRegistry
    {
        IEnumerable<JustCodeCommand> VSCommands { get; }
    }
}
