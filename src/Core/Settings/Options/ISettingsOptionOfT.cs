using System;

namespace Telerik.JustCode.Settings.Options
{
    /// <summary>
    /// An option holding a value of type <typeparamref name="T"/>; options are compared by value.
    /// </summary>
    public interface ISettingsOption<T> : ISettingsOption, IEquatable<ISettingsOption<T>>
    {
        T Value { get; set; }
    }
}
