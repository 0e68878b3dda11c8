using System;
using System.Collections.Generic;

namespace Telerik.JustCode.Settings
{
    /// <summary>
    /// Keeps the application state file.
    /// </summary>
    public interface IApplicationStateService
    {
        event EventHandler ApplicationStateSettingsChanged;

        void Save();

        void Save(IApplicationState applicationState);

        T Get<T>() where T : IApplicationStateObject;

        IApplicationState GetApplicationState();

        void RegisterApplicationStateObjectTypes(IEnumerable<Type> types);

        void ClearCache();
    }
}
