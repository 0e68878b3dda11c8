using System;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The IDE as the application core sees it. The IDE side implements it; the engine side only
    /// hands it on to the pages and dialogs that need the IDE's main window as their owner.
    /// </summary>
    public interface IApplicationService : IApplicationObjectProvider
    {
        IntPtr GetMainWindowHandle();
    }
}
