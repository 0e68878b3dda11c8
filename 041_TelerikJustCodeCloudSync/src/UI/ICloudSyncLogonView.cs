/*
 * Logon page with a custom title that holds both settable login view models.
 */
using Telerik.JustCode.UserInterface.Dialogs;

namespace Telerik.JustCode.CloudSync.UI
{
    public interface ICloudSyncLogonView : ICustomTitlePage
    {
        TelerikLoginViewModel TelerikLoginViewModel { get; set; }

        CloudSyncLogonViewModel ViewModel { get; set; }
    }
}
