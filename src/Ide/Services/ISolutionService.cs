using System;
using System.Collections.Generic;
using Telerik.JustCode.UserInterface.SolutionActions;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The changes of the solution open in the IDE: its closing, and the projects and items removed
    /// or renamed in it.
    /// </summary>
    public interface ISolutionService
    {
        event Action SolutionClosed;

        /// <summary>
        /// The changes made, and whether the solution must be opened again for them.
        /// </summary>
        event Action<List<ISolutionAction>, bool> SolutionModified;

        /// <summary>
        /// The full path of the open solution's file; empty when no solution is open.
        /// </summary>
        string SolutionFullName { get; }

        /// <summary>
        /// The project of the open solution with this full path, or null.
        /// </summary>
        IProject GetProjectByFullName(string projectFullName);
    }
}
