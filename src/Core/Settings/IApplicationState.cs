namespace Telerik.JustCode.Settings
{
    /// <summary>
    /// The application state objects as a whole.
    /// </summary>
    public interface IApplicationState : ICustomDiffMergeStrategy, IDeepCloneable
    {
        T Get<T>() where T : IApplicationStateObject;
    }
}
