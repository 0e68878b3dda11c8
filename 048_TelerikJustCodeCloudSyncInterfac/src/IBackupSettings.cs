/*
 * A common id-and-name view over both add-in and IDE backup entries.
 */
namespace Telerik.JustCode.CloudSync.Interface.Data
{
    public interface IBackupSettings
    {
         int SettingsId { get; }

         string Name { get; }
    }
}
