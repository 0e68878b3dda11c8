using System;

namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// Marks a class as the spacing helper of the C# formatter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class SpacingHelperPartCapabilityAttribute : Attribute
    {
    }
}
