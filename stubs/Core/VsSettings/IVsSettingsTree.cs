/*
 * Stand-in for the IDE's settings export and import (the IDE is not available here): one category
 * of the IDE's settings and its subcategories.
 */
using System.Collections.Generic;

namespace Telerik.JustCode.Services
{
    public interface IVsSettingsTree
    {
        string RegisteredName { get; }

        string Package { get; }

        string DisplayName { get; }

        string Description { get; }

        bool IsVisible { get; }

        bool HasSecurityRisk { get; }

        /// <summary>
        /// Whether the category takes part in an export or import.
        /// </summary>
        bool IsEnabled { get; set; }

        IEnumerable<IVsSettingsTree> ChildTrees { get; }

        /// <summary>
        /// Disables every category of the tree whose import is a security risk and returns the tree.
        /// </summary>
        IVsSettingsTree DisableChildrenWithSecurityRisk();
    }
}
