namespace Telerik.JustCode.UserInterface.Configuration.UI
{
    /// <summary>
    /// A node of the options dialog's page tree: its key, name, place among its siblings and parent.
    /// </summary>
    public interface IConfigurationPageDescriptor
    {
        string PageKey { get; }

        string PageName { get; }

        int PagePriority { get; }

        string ParentPageKey { get; }

        /// <summary>
        /// Creates the page for the dialog; null for a node that only groups its child pages.
        /// </summary>
        IConfigurationPage CreatePage(IConfigurationDialog configurationDialog);
    }
}
