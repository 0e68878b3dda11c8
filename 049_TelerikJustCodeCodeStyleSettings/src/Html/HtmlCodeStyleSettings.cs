/*
 * HTML code style settings, exported through MEF as both a user settings object and a shared
 * settings object. The data contract serializes two groups, General and then Indentation. A group
 * whose field is null is left out of the output. Preview text is looked up in the HtmlStrings
 * resources.
 */
using System.ComponentModel.Composition;
using System.Resources;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CodeStyleSettings.Html
{
    [Export(typeof(IUserSettingsObject))]
    [Export(typeof(ISharedSettingObject))]
    [DataContract(Namespace = "")]
    public class HtmlCodeStyleSettings : XmlBasedLanguagesCodeStyleSettings
    {
        protected override ResourceManager PreviewResourceManager
        {
            // Preview strings come from the HtmlStrings resources, for example the
            // AlignByFirstAttribute preview pair.
            get { return HtmlStrings.ResourceManager; }
        }

        [DataMember(EmitDefaultValue = false, Order = 1)]
        public HtmlFormatterCodeStyleGeneralSettings General = new HtmlFormatterCodeStyleGeneralSettings();

        [DataMember(EmitDefaultValue = false, Order = 2)]
        public HtmlFormatterIndentationSettings Indentation = new HtmlFormatterIndentationSettings();
    }
}
