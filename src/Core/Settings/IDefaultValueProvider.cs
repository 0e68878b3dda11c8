using System;

namespace Telerik.JustCode.Settings
{
    /// <summary>
    /// Gives the default value of the settings fields whose type is <see cref="TargetType"/>.
    /// </summary>
    public interface IDefaultValueProvider
    {
        Type TargetType { get; }

        object GetDefaultValue();
    }
}
