// Stand-in for the IDE 2013 code-lens API, which the IDE SDK 17.x no longer ships: makes the view model the IDE
// shows for a data point.
namespace Microsoft.VisualStudio.CodeSense.Editor
{
    public abstract class GlyphDataPointViewModelProvider<TViewModel>
        where TViewModel : GlyphDataPointViewModel
    {
        protected abstract TViewModel GetViewModel(ICodeLensDataPoint dataPoint);
    }
}
