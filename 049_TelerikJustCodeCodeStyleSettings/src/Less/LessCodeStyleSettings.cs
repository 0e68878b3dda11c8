/*
 * Less code-style settings, exported through MEF under two settings contracts, with spacing,
 * new-line, blank-line and brace-position groups as DataMembers. The base class reaches the
 * options inside these groups by using the member names as key prefixes.
 */
using System.ComponentModel.Composition;
using System.Resources;
using System.Runtime.Serialization;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CodeStyleSettings.Less;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CodeStyleSettings.Less
{
    [Export(typeof(IUserSettingsObject))]
    [Export(typeof(ISharedSettingObject ))]
    [DataContract(Namespace = "")]
    public class LessCodeStyleSettings : CssBasedLanguagesCodeStyleSettings
    {
        /// <summary>
        /// Supplies the Less string resources that the base class searches for option previews.
        /// </summary>
        protected override ResourceManager PreviewResourceManager
        {
            get { return LessStrings.ResourceManager; }
        }

        /// <summary>
        /// Order fixes the sequence of these groups in the serialized data.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Order = 1)]
        public LessFormatterSpacesSettings SpacesSettings = new LessFormatterSpacesSettings();

        [DataMember(EmitDefaultValue = false, Order = 2)]
        public LessFormatterNewLineSettings NewLines = new LessFormatterNewLineSettings();

        [DataMember(EmitDefaultValue = false, Order = 3)]
        public LessFormatterBlankLineSettings BlankLines = new LessFormatterBlankLineSettings();

        [DataMember(EmitDefaultValue = false, Order = 4)]
        public LessFormatterBracePositionSettings BracePositionSettings = new LessFormatterBracePositionSettings();
    }
}
