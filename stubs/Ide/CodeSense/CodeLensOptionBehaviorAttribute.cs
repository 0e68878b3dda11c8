// Stand-in for the IDE 2013 code-lens API, which the IDE SDK 17.x no longer ships: how an indicator shows in the
// IDE's code-lens options. Read by the IDE.
using System;

namespace Microsoft.VisualStudio.CodeSense
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CodeLensOptionBehaviorAttribute : Attribute
    {
        public CodeLensOptionBehaviorAttribute(bool first, bool second)
        {
        }
    }
}
