/*
 * The VB code style settings object is exported under both settings contracts and made of seven
 * sections. Each section is written as its own data member in a fixed order, and the previews come
 * from the VB resources.
 */
using System.ComponentModel.Composition;
using System.Resources;
using System.Runtime.Serialization;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CodeStyleSettings.VB
{
    [Export(typeof(IUserSettingsObject))]
    [Export(typeof(ISharedSettingObject))]
    [DataContract(Namespace = "")]
    public class VBCodeStyleSettings : CodeStyleSettingsBase, ISharedSettingObject
    {
        /// <summary>
        /// The data contract serializer expects members in their Order (1 to 7 here). An element
        /// read out of that order is skipped, so renumbering a section can lose it from stored
        /// settings.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Order = 1)]
        public VBFormatterGeneralSettings General = new VBFormatterGeneralSettings();

        [DataMember(EmitDefaultValue = false, Order = 2)]
        public VBFormatterIndentationSettings Indentation = new VBFormatterIndentationSettings();

        [DataMember(EmitDefaultValue = false, Order = 3)]
        public VBFormatterSpacesSettings SpacesSettings = new VBFormatterSpacesSettings();

        [DataMember(EmitDefaultValue = false, Order = 4)]
        public VBFormatterNewLineSettings NewLines = new VBFormatterNewLineSettings();

        [DataMember(EmitDefaultValue = false, Order = 5)]
        public VBFormatterBlankLineSettings BlankLineSettings = new VBFormatterBlankLineSettings();

        [DataMember(EmitDefaultValue = false, Order = 6)]
        public VBUsingDirectivesSettings UsingDirectivesSettings = new VBUsingDirectivesSettings();

        [DataMember(EmitDefaultValue = false, Order = 7)]
        public VBNamingConventionsSettings NamingConventionsSettings = new VBNamingConventionsSettings();

        /// <summary>
        /// The preview texts for these options come from the VB resources only.
        /// </summary>
        protected override ResourceManager PreviewResourceManager
        {
            get { return VBStrings.ResourceManager; }
        }
    }
}
