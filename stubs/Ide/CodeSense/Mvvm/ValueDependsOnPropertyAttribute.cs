// Stand-in for the MVVM helpers of the IDE 2013 code-lens UI (Microsoft.Alm.MVVM), which the IDE SDK 17.x no longer
// ships: marks a property whose value changes with another one.
using System;

namespace Microsoft.Alm.MVVM
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public sealed class ValueDependsOnPropertyAttribute : Attribute
    {
        public ValueDependsOnPropertyAttribute(string propertyName)
        {
            this.PropertyName = propertyName;
        }

        public string PropertyName { get; private set; }
    }
}
