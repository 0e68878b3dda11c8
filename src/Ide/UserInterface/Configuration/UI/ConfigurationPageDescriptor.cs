using System;

namespace Telerik.JustCode.UserInterface.Configuration.UI
{
    /// <summary>
    /// A page of the options dialog, built by its factory each time a dialog shows it; without a factory the
    /// node only groups its child pages.
    /// </summary>
    public class ConfigurationPageDescriptor : IConfigurationPageDescriptor
    {
        private readonly Func<IConfigurationDialog, IConfigurationPage> createPage;

        public ConfigurationPageDescriptor()
        {
        }

        public ConfigurationPageDescriptor(Func<IConfigurationDialog, IConfigurationPage> createPage)
        {
            this.createPage = createPage;
        }

        public string PageKey { get; set; }

        public string PageName { get; set; }

        public int PagePriority { get; set; }

        public string ParentPageKey { get; set; }

        public IConfigurationPage CreatePage(IConfigurationDialog configurationDialog)
        {
            return this.createPage == null ? null : this.createPage(configurationDialog);
        }
    }
}
