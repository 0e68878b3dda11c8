using System;

namespace Telerik.JustCode.Settings
{
    /// <summary>
    /// Marks a settings field whose default value comes from the <see cref="IDefaultValueProvider"/> of its field type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class DymanicDefaultValueAttribute : Attribute
    {
    }
}
