using System;

namespace Telerik.JustCode.Settings
{
    /// <summary>
    /// The version and timestamp written in a settings file.
    /// </summary>
    public interface ISettingsVersion
    {
        Version Version { get; }

        Guid Timestamp { get; }

        ISettingsVersion IncrementVersion();
    }
}
