// Stand-in for the IDE 2013 code-lens API, which the IDE SDK 17.x no longer ships: a code-lens indicator, exported
// to the IDE, which asks it whether it shows for a descriptor.
namespace Microsoft.VisualStudio.CodeSense
{
    public interface ICodeLensDataPointProvider
    {
        bool CanCreateDataPoint(ICodeLensDescriptor descriptor);
    }
}
