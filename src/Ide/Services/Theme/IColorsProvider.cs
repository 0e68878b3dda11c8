using System;

namespace Telerik.JustCode.Services.Theme
{
    /// <summary>
    /// Tells when the IDE's theme colours change.
    /// </summary>
    public interface IColorsProvider
    {
        event EventHandler ColorsChanged;
    }
}
