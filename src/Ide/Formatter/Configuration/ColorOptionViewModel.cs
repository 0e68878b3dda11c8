namespace Telerik.JustCode.Formatter.Configuration
{
    using Telerik.JustCode.CodeStyleSettings.General;
    using Telerik.JustCode.Settings.Options;
    using Telerik.JustCode.UserInterface.Configuration;

    /// <summary>
    /// A colour kept as text (#AARRGGBB), edited in a colour editor.
    /// </summary>
    public class ColorOptionViewModel : TextOptionViewModel
    {
        public ColorOptionViewModel(CodeStyleOptionUIMetadata codeStyleOption, ISettingsOption<string> option, IConfigurationDialog configurationDialog)
            : base(codeStyleOption, option, configurationDialog)
        {
        }
    }
}
