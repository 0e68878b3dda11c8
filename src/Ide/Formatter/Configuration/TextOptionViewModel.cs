namespace Telerik.JustCode.Formatter.Configuration
{
    using Telerik.JustCode.CodeStyleSettings.General;
    using Telerik.JustCode.Settings.Options;
    using Telerik.JustCode.UserInterface.Configuration;

    /// <summary>
    /// An option kept as text, edited in a text box.
    /// </summary>
    public class TextOptionViewModel : CodeStyleOptionViewModel<string>
    {
        public TextOptionViewModel(CodeStyleOptionUIMetadata codeStyleOption, ISettingsOption<string> option, IConfigurationDialog configurationDialog)
            : base(codeStyleOption, option, null, configurationDialog)
        {
        }
    }
}
