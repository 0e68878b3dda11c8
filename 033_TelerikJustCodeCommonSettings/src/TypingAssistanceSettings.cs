/*
 * Per-language typing-assistance switches for C#, JavaScript, VB and Less, exported as a user
 * settings object, with three private language-neutral flags and a user version kept alongside
 * them in stored data. Before serialization each neutral flag is set to the OR of the matching
 * per-language flags, so combined values are written too. After deserialization, data that carried
 * no user version gets the neutral flags copied into every per-language field, and the user
 * version is then stamped with currentVersion.
 */
#region Using Directives

using System.ComponentModel.Composition;
using System.Runtime.Serialization;

using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Collections;
using Telerik.JustCode.Settings.Options;
using Telerik.JustCode.Settings.UI;

#endregion

namespace Telerik.JustCode.CommonSettings
{
    [DataContract(Namespace = "")]
	[Export(typeof(IUserSettingsObject))]
	public class TypingAssistanceSettings : IUserSettingsObject
	{		
		/// <summary>
		/// Version stamped into userVersion after every load; the migration in OnDeserialized runs
		/// only while this equals 2.
		/// </summary>
		[IgnoreDataMember]
		private static readonly int currentVersion = 2;

		#region fields
		/// <summary>
		/// Group keys passed to OptionUIMetadata to place each option in its language's settings
		/// section.
		/// </summary>
		[IgnoreDataMember]
		public const string CSharpGroup = "CsTypingAssistance";
		[IgnoreDataMember]
		public const string JsGroup = "JsTypingAssistance";
		[IgnoreDataMember]
		public const string VbGroup = "VbTypingAssistance";
		[IgnoreDataMember]
		public const string LessGroup = "LessTypingAssistance";

        /// <summary>
        /// Explicit data member names pin the stored keys, so renaming a field does not change
        /// persisted data.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "CSharpUseTypingAssistance")]
        [OptionUIMetadata(CSharpGroup, "Use Typing Assistance")]
        public BoolSettingsOption CSharpUseTypingAssistance = false;

        [DataMember(EmitDefaultValue = false, Name = "CSharpFormatOnClosingBrace")]
        [OptionUIMetadata(CSharpGroup, "Format on closing brace")]
        public BoolSettingsOption CSharpFormatOnClosingBrace = false;
        
		[DataMember(EmitDefaultValue = false, Name = "CSharpFormatOnSemicolon")]
        [OptionUIMetadata(CSharpGroup, "Format on semicolon")]
        public BoolSettingsOption CSharpFormatOnSemicolon = false;

        [DataMember(EmitDefaultValue = false, Name = "JsUseTypingAssistance")]
        [OptionUIMetadata(JsGroup, "Use Typing Assistance")]
        public BoolSettingsOption JsUseTypingAssistance = false;

        [DataMember(EmitDefaultValue = false, Name = "JsFormatOnClosingBrace")]
        [OptionUIMetadata(JsGroup, "Format on closing brace")]
        public BoolSettingsOption JsFormatOnClosingBrace = false;

        [DataMember(EmitDefaultValue = false, Name = "JsFormatOnSemicolon")]
        [OptionUIMetadata(JsGroup, "Format on semicolon")]
        public BoolSettingsOption JsFormatOnSemicolon = false;

        [DataMember(EmitDefaultValue = false, Name="VbUseTypingAssistance")]
        [OptionUIMetadata(VbGroup, "Use Typing Assistance")]
        public BoolSettingsOption VbUseTypingAssistance = false;
		
        [DataMember(EmitDefaultValue = false, Name = "VbFormatOnClosingBrace")]
        [OptionUIMetadata(VbGroup, "Format on closing brace")]
        public BoolSettingsOption VbFormatOnClosingBrace = false;

        [DataMember(EmitDefaultValue = false, Name = "LessUseTypingAssistance")]
        [OptionUIMetadata(LessGroup, "Use Typing Assistance")]
        public BoolSettingsOption LessUseTypingAssistance = false;

        [DataMember(EmitDefaultValue = false, Name = "LessFormatOnClosingBrace")]
        [OptionUIMetadata(LessGroup, "Format on closing brace")]
        public BoolSettingsOption LessFormatOnClosingBrace = false;

        [DataMember(EmitDefaultValue = false, Name = "LessFormatOnSemicolon")]
        [OptionUIMetadata(LessGroup, "Format on semicolon")]
        public BoolSettingsOption LessFormatOnSemicolon = false;

        /// <summary>
        /// Private members still serialize because DataMember applies to non-public fields; these
        /// three hold the combined flags that loading uses for data without a user version.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "UseTypingAssistance")]
        [OptionUIMetadata("GeneralSettings", "Use Typing Assistance")]
        private BoolSettingsOption useTypingAssistance = false;

        [DataMember(EmitDefaultValue = false, Name = "FormatOnClosingBrace")]
        [OptionUIMetadata("GeneralSettings", "Format on closing brace")]
        private BoolSettingsOption formatOnClosingBrace = false;

        [DataMember(EmitDefaultValue = false, Name = "FormatOnSemicolon")]
        [OptionUIMetadata("GeneralSettings", "Format on semicolon")]
        private BoolSettingsOption formatOnSemicolon = false;

        /// <summary>
        /// Starts at -1 through an explicit cast on construction; after any deserialization it
        /// holds currentVersion.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "UserVersion")]
        private IntSettingsOption userVersion = (IntSettingsOption)(-1);
		#endregion

        [OnSerializing]
        private void OnSerializing(StreamingContext context)
        {
            // Any language enabled makes the combined flag true; only JsUseTypingAssistance on
            // gives true, all four off gives false.
            this.useTypingAssistance = this.CSharpUseTypingAssistance.Value ||
                                       this.JsUseTypingAssistance.Value ||
                                       this.VbUseTypingAssistance.Value ||
                                       this.LessUseTypingAssistance.Value;

            this.formatOnClosingBrace = this.CSharpFormatOnClosingBrace.Value ||
                                        this.JsFormatOnClosingBrace.Value ||
                                        this.VbFormatOnClosingBrace.Value ||
                                        this.LessFormatOnClosingBrace.Value;

            // VB takes no part here since the class has no VB semicolon option.
            this.formatOnSemicolon = this.CSharpFormatOnSemicolon.Value ||
                                     this.JsFormatOnSemicolon.Value ||
                                     this.LessFormatOnSemicolon;
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // A null userVersion after loading marks data that carried no UserVersion entry; the
            // combined flags are then fanned out to every per-language field, so a stored
            // FormatOnSemicolon of true sets the C#, JS and Less semicolon options true.
            if (TypingAssistanceSettings.currentVersion == 2 && (object)this.userVersion == null)
            {
                this.CSharpUseTypingAssistance = this.useTypingAssistance;
                this.JsUseTypingAssistance = this.useTypingAssistance;
                this.VbUseTypingAssistance = this.useTypingAssistance;
                this.LessUseTypingAssistance = this.useTypingAssistance;

                this.CSharpFormatOnSemicolon = this.formatOnSemicolon;
                this.JsFormatOnSemicolon = this.formatOnSemicolon;
                this.LessFormatOnSemicolon = this.formatOnSemicolon;

                this.CSharpFormatOnClosingBrace = this.formatOnClosingBrace;
                this.JsFormatOnClosingBrace = this.formatOnClosingBrace;
                this.VbFormatOnClosingBrace = this.formatOnClosingBrace;
                this.LessFormatOnClosingBrace = this.formatOnClosingBrace;
            }

            // Stamped every time, so the next save writes version 2 and later loads skip the
            // migration.
            this.userVersion = (IntSettingsOption)TypingAssistanceSettings.currentVersion;
        }
	}
}
