// Stand-in for the IDE 2013 code-lens API, which the IDE SDK 17.x no longer ships: names the data point type whose
// view models a provider makes. Read by the IDE.
using System;

namespace Microsoft.VisualStudio.CodeSense.Editor
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DataPointViewModelProviderAttribute : Attribute
    {
        public DataPointViewModelProviderAttribute(Type dataPointType)
        {
            this.DataPointType = dataPointType;
        }

        public Type DataPointType { get; private set; }
    }
}
