// Stand-in for the IDE 2013 code-lens API, which the IDE SDK 17.x no longer ships: names the view model whose
// details a template provider shows. Read by the IDE.
using System;

namespace Microsoft.VisualStudio.CodeSense.Editor
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DetailsTemplateProviderAttribute : Attribute
    {
        public DetailsTemplateProviderAttribute(Type viewModelType)
        {
            this.ViewModelType = viewModelType;
        }

        public Type ViewModelType { get; private set; }
    }
}
