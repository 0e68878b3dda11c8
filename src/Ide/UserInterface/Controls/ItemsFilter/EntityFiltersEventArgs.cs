using System;

namespace Telerik.JustCode.UserInterface.Controls.ItemsFilter
{
    /// <summary>
    /// Tells that the chosen filter or its text changed.
    /// </summary>
    public class EntityFiltersEventArgs : EventArgs
    {
    }
}
