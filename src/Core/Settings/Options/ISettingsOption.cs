namespace Telerik.JustCode.Settings.Options
{
    /// <summary>
    /// A single option of a settings object.
    /// </summary>
    public interface ISettingsOption
    {
        /// <summary>
        /// Gets or sets whether the option has been changed in the options dialog.
        /// </summary>
        bool IsModified { get; set; }
    }
}
