using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.Settings.UI
{
    /// <summary>
    /// A modified option: its new and its former value, and the key of the options page that shows it.
    /// </summary>
    public class OptionUIInfo
    {
        public OptionUIInfo(ISettingsOption modifiedOption, ISettingsOption originalOption, string pageKey)
        {
            this.ModifiedOption = modifiedOption;
            this.OriginalOption = originalOption;
            this.PageKey = pageKey;
        }

        public ISettingsOption ModifiedOption { get; private set; }

        public ISettingsOption OriginalOption { get; private set; }

        public string PageKey { get; private set; }
    }
}
