using System;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// Whether the IDE's own smart tags show; the editor's smart-tag broker and controllers ask it.
    /// </summary>
    public interface ISmartTagsManager
    {
        event EventHandler<SmartTagsEnabledEventArgs> SmartTagsEnabledChanged;

        bool SmartTagsEnabled { get; set; }
    }
}
