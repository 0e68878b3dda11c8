namespace Telerik.JustCode.UserInterface.Configuration.UI
{
    /// <summary>
    /// What the options dialog does once it has saved the settings.
    /// </summary>
    public enum AfterSaveAction
    {
        None,
        Close
    }
}
