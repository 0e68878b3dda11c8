namespace Telerik.JustCode.UserInterface.VisualAids
{
    /// <summary>
    /// The visual aid of the editor: the menu of commands that opens at the caret.
    /// </summary>
    public interface IVisualAidManager
    {
        /// <summary>
        /// Opens the visual aid at the caret with the sub-menu of the given caption expanded.
        /// </summary>
        void ExpandVisualAidAt(string headerCaption, string headerCaptionIdentifier);
    }
}
