using System;

namespace Telerik.JustCode.Services.Obfusaction
{
    /// <summary>
    /// Marks a type whose names must stay as they are (it is found by name, by MEF or by the IDE).
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class DoNotObfuscateAttribute : Attribute
    {
    }
}
