using System;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CommonLanguageModel.Core
{
    /// <summary>
    /// Reads settings objects for a file through the settings provider the host set. When shared
    /// settings are not honored only the user's settings count. Without a provider every settings
    /// object has its default values.
    /// </summary>
    public class SettingsCallback
    {
        public SettingsCallback()
        {
            this.HonorSharedSettings = true;
        }

        public ISettingsProvider Provider { get; set; }

        public bool HonorSharedSettings { get; set; }

        public T Get<T>(FilePath filePath) where T : IUserSettingsObject
        {
            var provider = this.Provider;
            if (provider == null)
            {
                return CreateDefault<T>();
            }

            return this.HonorSharedSettings ? provider.Get<T>(filePath) : provider.Get<T>();
        }

        private static T CreateDefault<T>()
        {
            Type type = typeof(T);
            if (type.IsAbstract || type.IsInterface || type.GetConstructor(Type.EmptyTypes) == null)
            {
                return default(T);
            }

            return (T)Activator.CreateInstance(type);
        }
    }
}
