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

        /// <summary>
        /// The font family of the IDE's text editor, a WPF FontFamily. Typed dynamic because this
        /// library cannot name WPF types; the find results pass it on to their view model.
        /// </summary>
        dynamic TextEditorFontFamily { get; }

        /// <summary>
        /// The font size of the IDE's text editor, in WPF units.
        /// </summary>
        double TextEditorFontSize { get; }
    }
}
