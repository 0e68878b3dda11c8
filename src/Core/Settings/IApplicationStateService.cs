namespace Telerik.JustCode.Settings
{
    /// <summary>
    /// Keeps the application state file.
    /// </summary>
    public interface IApplicationStateService
    {
        void Save();

        void Save(IApplicationState applicationState);

        T Get<T>() where T : IApplicationStateObject;

        IApplicationState GetApplicationState();
    }
}
