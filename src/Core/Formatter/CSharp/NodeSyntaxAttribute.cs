using System;

namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// The syntax tag of the nodes a segment formatter formats.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class NodeSyntaxAttribute : Attribute
    {
        public NodeSyntaxAttribute(int syntaxTag)
        {
            this.SyntaxTag = syntaxTag;
        }

        public int SyntaxTag { get; private set; }
    }
}
