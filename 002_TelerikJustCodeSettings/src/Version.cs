/*
 * Tracks a settings version number paired with a GUID timestamp, and produces new versions by
 * incrementing the number. The extension increments the build part and rolls over into minor, then
 * major, once a part reaches 10000.
 */
using System;

namespace Telerik.JustCode.Settings
{
    internal class SettingsVersion : ISettingsVersion, ICloneable
    {
        public Version Version
        {
            get;
            internal set;
        }

        public Guid Timestamp
        {
            get;
            internal set;
        }

        public SettingsVersion()
        {
            // new Version() is 0.0, whose Build is -1, so the first increment gives 0.0.0.
            this.Version = new Version();
            this.Timestamp = Guid.NewGuid();
        }

        public ISettingsVersion IncrementVersion()
        {
            return new SettingsVersion
            {
                Version = this.Version.IncrementVersion(),
                Timestamp = Guid.NewGuid()
            };
        }

        public Object Clone()
        {
            // Clone keeps the same timestamp, whereas IncrementVersion draws a new GUID.
            var clonedVersion = (Version)this.Version.Clone();
            var clonedSettingsVersion = new SettingsVersion
            {
                Version = clonedVersion,
                Timestamp = this.Timestamp
            };

            return clonedSettingsVersion;
        }
    }

    static class VersionExtensions
    {
        public static Version IncrementVersion(this Version version)
        {
            // Every branch drops the revision part. For example, 1.2.10000 becomes 1.3.0, and
            // 1.10000.10000 becomes 2.0.0.
            if (version.Build < 10000)
            {
                return new Version(version.Major, version.Minor, version.Build + 1);
            }
            else if (version.Minor < 10000)
            {
                return new Version(version.Major, version.Minor + 1, 0);
            }
            else
            {
                return new Version(version.Major + 1, 0, 0);
            }
        }
    }
}
