using System;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The IDE as the application core sees it. The IDE side implements it; the engine side only
    /// hands it on to the pages and dialogs that need the IDE's main window as their owner.
    /// </summary>
    public interface IApplicationService
    {
        IntPtr GetMainWindowHandle();

        /// <summary>
        /// The IDE's automation object, which is also its service provider.
        /// </summary>
        object ApplicationObject { get; }
    }
}
