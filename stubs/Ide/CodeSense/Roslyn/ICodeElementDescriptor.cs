// Stand-in for the IDE 2013 code-lens API, which the IDE SDK 17.x no longer ships: a code lens shown for a member
// declared in a C# file. The IDE implements it.
using System;
using Microsoft.CodeAnalysis;

namespace Microsoft.VisualStudio.CodeSense.Roslyn
{
    public interface ICodeElementDescriptor : ICodeLensDescriptor
    {
        string FilePath { get; }

        SyntaxNodeKind Kind { get; }

        SyntaxNode SyntaxNode { get; }

        event EventHandler SyntaxNodeContentsChanged;
    }
}
