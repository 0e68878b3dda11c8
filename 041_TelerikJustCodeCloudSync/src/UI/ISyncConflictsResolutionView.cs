/*
 * Contract for a view bound to a replaceable conflict-resolution view model.
 */
namespace Telerik.JustCode.CloudSync.UI
{
    public interface ISyncConflictsResolutionView
    {
        SyncConflictsResolutionViewModel ViewModel { get; set; }
    }
}
