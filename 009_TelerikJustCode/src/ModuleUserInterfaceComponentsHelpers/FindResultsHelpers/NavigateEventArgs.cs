/*
 * Carries a navigation request: the SourceEntity to jump to and whether the editor keeps focus
 * while it loads. Both values are set once in the constructor and have private setters, so
 * handlers can read them but never change them.
 */
namespace Telerik.JustCode.ModuleUserInterfaceComponentsHelpers.FindResultsHelpers
{
    using Telerik.JustCode.CommonLanguageModel.Data;
    using System;

    /// <summary>
    /// Holds information about a navigation request.
    /// </summary>
    public class NavigateEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NavigateEventArgs"/> class.
        /// </summary>
        /// <param name="sourceEntity">The navigation target entity.</param>
        /// <param name="keepFocus">A value indicating whether the editor should keep its focus during the destination load.</param>
        public NavigateEventArgs(SourceEntity sourceEntity, bool keepFocus)
        {
            // Both arguments are stored as given with no validation, so a null sourceEntity is
            // accepted.
            this.SourceEntity = sourceEntity;
            this.KeepFocus = keepFocus;
        }

        /// <summary>
        /// Gets the navigation source code entity.
        /// </summary>
        public SourceEntity SourceEntity { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the editor should keep its focus when navigating.
        /// </summary>
        public bool KeepFocus { get; private set; }
    }
}
