/*
 * Contract for a view whose progress view model can be replaced.
 */
namespace Telerik.JustCode.CloudSync.UI
{
    public interface IProgressView
    {
        ProgressViewModel ViewModel { get; set; }
    }
}
