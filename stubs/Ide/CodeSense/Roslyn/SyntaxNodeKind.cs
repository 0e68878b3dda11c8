// Stand-in for the IDE 2013 code-lens API, which the IDE SDK 17.x no longer ships: the kinds of member a code lens
// is shown for.
namespace Microsoft.VisualStudio.CodeSense.Roslyn
{
    public enum SyntaxNodeKind
    {
        MethodDeclaration,
        Property
    }
}
