using System.Collections.Generic;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The IDE's Solution Explorer: its selection, collapsing, and locating the active document in it.
    /// </summary>
    public interface ISolutionExplorerService
    {
        IEnumerable<ISelectedItem> GetCurrentlySelectedItems();

        /// <summary>
        /// Collapses the selected items and everything below them.
        /// </summary>
        void CollapseSelected();

        bool CanLocateCurrentDocument();

        /// <summary>
        /// Selects the active document's item in the Solution Explorer, expanding its parents.
        /// </summary>
        void LocateCurrentDocument();
    }
}
