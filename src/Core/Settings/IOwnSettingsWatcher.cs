namespace Telerik.JustCode.Settings
{
    /// <summary>
    /// A UI module that follows some settings of its own and tells whether they changed since it last looked.
    /// </summary>
    public interface IOwnSettingsWatcher
    {
        bool AreOwnSettingsChanged();
    }
}
