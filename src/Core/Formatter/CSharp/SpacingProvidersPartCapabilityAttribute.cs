using System;

namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// Marks a class as a spacing provider of the C# formatter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class SpacingProvidersPartCapabilityAttribute : Attribute
    {
    }
}
