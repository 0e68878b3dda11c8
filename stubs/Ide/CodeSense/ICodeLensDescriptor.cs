// Stand-in for the IDE 2013 code-lens API, which the IDE SDK 17.x no longer ships: what the code lens is shown for.
// The IDE implements it.
namespace Microsoft.VisualStudio.CodeSense
{
    public interface ICodeLensDescriptor
    {
    }
}
