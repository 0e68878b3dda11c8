using System;
using Telerik.JustCode.CommonLanguageModel.Data;

namespace Telerik.JustCode.UserInterface.VisualAids
{
    /// <summary>
    /// The visual aid of the editor: the menu of commands that opens at the caret. It passes on the selection
    /// handler's context requests and answers to the editor views that show the visual aid.
    /// </summary>
    public interface IVisualAidManager
    {
        event EventHandler<ContextRequestedEventArgs> ContextRequested;

        event EventHandler<ContextChangedEventArgs> ContextChanged;

        /// <summary>
        /// Opens the visual aid at the caret with the sub-menu of the given caption expanded.
        /// </summary>
        void ExpandVisualAidAt(string headerCaption, string headerCaptionIdentifier);
    }
}
