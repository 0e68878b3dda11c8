/*
 * The XML code style settings object is exported under both settings contracts. It holds two
 * sections, general formatting and indentation, written in that order, and its previews come from
 * the XAML resources.
 */
using System.ComponentModel.Composition;
using System.Resources;
using System.Runtime.Serialization;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.Xaml;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CodeStyleSettings.Xml
{
    [Export(typeof(IUserSettingsObject))]
    [Export(typeof(ISharedSettingObject))]
    [DataContract(Namespace = "")]
    public class XmlCodeStyleSettings : XmlBasedLanguagesCodeStyleSettings
    {
        [DataMember(EmitDefaultValue = false, Order = 1)]
        public XmlFormatterCodeStyleGeneralSettings General = new XmlFormatterCodeStyleGeneralSettings();

        /// <summary>
        /// This is the XML page's own indentation type, separate from the XAML one though it has
        /// the same option, so each page keeps its own value.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Order = 2)]
        public XmlFormatterIndentationSettings Indentation = new XmlFormatterIndentationSettings();

        // The XAML previews are plain XML and serve the XML page as well.
        protected override ResourceManager PreviewResourceManager
        {
            get { return XamlStrings.ResourceManager; }
        }
    }
}
