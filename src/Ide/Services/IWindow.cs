namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The window that hosts a view.
    /// </summary>
    public interface IWindow
    {
        string Title { get; set; }

        /// <summary>
        /// The answer the view leaves before it closes the window.
        /// </summary>
        bool? WindowResult { get; set; }

        void Close();
    }
}
