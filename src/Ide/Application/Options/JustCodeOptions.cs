using System.ComponentModel;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;
using Telerik.JustCode.UserInterface.Configuration;

namespace Telerik.JustCode.Application.Options
{
    /// <summary>
    /// The "General" page the package registers in the IDE's options dialog. It holds no options of
    /// its own: opening it shows the product's own options dialog, with the pages the parts register,
    /// once the application has started.
    /// </summary>
    [Guid("da4d2b94-d2d5-4598-997b-d37d6803970a")]
    public class JustCodeOptions : DialogPage
    {
        protected override void OnActivate(CancelEventArgs e)
        {
            base.OnActivate(e);
            var serviceContainer = JustCodeApplication.Instance.ServiceContainer;
            var configurationService = serviceContainer == null ? null : serviceContainer.GetService<IUserConfigurationService>();
            if (configurationService != null)
            {
                e.Cancel = true;
                configurationService.ShowConfigurationDialog(null);
            }
        }
    }
}
