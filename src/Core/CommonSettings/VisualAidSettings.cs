/*
 * Holds the user's visual aid preferences as a settings object that MEF exports under
 * IUserSettingsObject and that is serialized by data contract. Each field gets its starting value
 * through an implicit conversion from a bool or double literal. EmitDefaultValue = false leaves a
 * field out of the output when its value equals its type's default.
 */
using System.ComponentModel.Composition;
using System.Runtime.Serialization;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.CommonSettings
{
    /// <summary>
    /// How the visual aid (the tag and menus shown beside the code) behaves.
    /// </summary>
    [DataContract(Namespace = "")]
    [Export(typeof(IUserSettingsObject))]
    public class VisualAidSettings : IUserSettingsObject
    {
        [DataMember(EmitDefaultValue = false)]
        public BoolSettingsOption EnableKeyboardModeOnHeaderMouseClick = true;

        [DataMember(EmitDefaultValue = false)]
        public BoolSettingsOption HideHeaderOnMouseLeave = true;

        [DataMember(EmitDefaultValue = false)]
        public BoolSettingsOption ShowHeaderOnMouseHover = true;

        /// <summary>
        /// Off at start, unlike the other hover options here, which start on.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public BoolSettingsOption ShowMenusOnMouseHover = false;

        [DataMember(EmitDefaultValue = false)]
        public BoolSettingsOption ShowVisualAidTag = true;

        [DataMember(EmitDefaultValue = false)]
        public BoolSettingsOption SwitchMenusOnMouseHover = true;

        /// <summary>
        /// VisualAidSize and VisualAidTagWidth are the only numeric options here. Both start at 1.0
        /// through the implicit conversion from double.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public DoubleSettingsOption VisualAidSize = 1.0;

        [DataMember(EmitDefaultValue = false)]
        public BoolSettingsOption ShowKeyboardShortcuts = true;

        [DataMember(EmitDefaultValue = false)]
        public DoubleSettingsOption VisualAidTagWidth = 1.0;

        [DataMember(EmitDefaultValue = false)]
        public BoolSettingsOption UseColoredHeaders = true;

        /// <summary>
        /// Starts off, while UseColoredHeaders starts on.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public BoolSettingsOption UseSingleLetterHeaders = false;

        [DataMember(EmitDefaultValue = false)]
        public BoolSettingsOption HoldCtrlKeyForTransparentMenus = true;
    }
}
