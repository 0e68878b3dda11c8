/*
 * The Razor code style settings object, exported under both settings contracts and written by data
 * contract with an empty namespace. It carries only the new-line options and reads its previews
 * from the HTML resources.
 */
using System.ComponentModel.Composition;
using System.Resources;
using System.Runtime.Serialization;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CodeStyleSettings.Html;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CodeStyleSettings.Razor
{
    [Export(typeof(IUserSettingsObject))]
    [Export(typeof(ISharedSettingObject))]
    [DataContract(Namespace = "")]
    public class RazorCodeStyleSettings : CodeStyleSettingsBase, ISharedSettingObject
    {
        /// <summary>
        /// With EmitDefaultValue off, a NewLines field holding its type's default is left out of
        /// the written data.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Order = 1)]
        public RazorFormatterNewLineSettings NewLines = new RazorFormatterNewLineSettings();

        // Razor pages are HTML with code: their previews stand with the HTML ones.
        protected override ResourceManager PreviewResourceManager
        {
            get { return HtmlStrings.ResourceManager; }
        }
    }
}
