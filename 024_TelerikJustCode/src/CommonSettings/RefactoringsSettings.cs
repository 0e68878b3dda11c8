/*
 * Groups the user-level flags for code generation and refactorings into one data contract,
 * exported through MEF under IUserSettingsObject. Each public field is a BoolSettingsOption with a
 * starting value and is tagged with a group key and a label for the options UI. A field is left
 * out of the serialized output while it holds its type's default value.
 */
using System;
using System.Runtime.Serialization;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Collections;
using Telerik.JustCode.Settings.Options;
using System.ComponentModel.Composition;

namespace Telerik.JustCode.CommonSettings
{
    [DataContract(Namespace = "")]
    [Export(typeof(IUserSettingsObject))]
    public class RefactoringsSettings : IUserSettingsObject
    {
		/// <summary>
		/// The first three options share the GeneralSettings group, and the rest fall under
		/// RefactoringSettings.
		/// </summary>
		[Settings.UI.OptionUIMetadataAttribute("GeneralSettings", "Put NotImplementedException in generated code")]
		[DataMember(EmitDefaultValue = false)]
		public BoolSettingsOption GenerateNotImplementedException = true;
		[Settings.UI.OptionUIMetadataAttribute("GeneralSettings", "Add auto-implemented properties when adding stubs for required members where possible")]
		[DataMember(EmitDefaultValue = false)]
		public BoolSettingsOption AddAutoImplPropertiesWhenAddingStubs = false;
		[Settings.UI.OptionUIMetadataAttribute("GeneralSettings", "Override virtual members when create derived type")]
		[DataMember(EmitDefaultValue = false)]
		public BoolSettingsOption OverrideVirtualMembersWhenCreateDerivedType = true;
		[Settings.UI.OptionUIMetadataAttribute("RefactoringSettings", "Confirm file modifications")]
		[DataMember(EmitDefaultValue = false)]
		public BoolSettingsOption ConfirmRefactoring = true;
		[Settings.UI.OptionUIMetadataAttribute("RefactoringSettings", "Open all files with changes")]
		[DataMember(EmitDefaultValue = false)]
		public BoolSettingsOption OpenAllFilesWithChanges = true;
		[Settings.UI.OptionUIMetadataAttribute("RefactoringSettings", "Show help popup")]
		[DataMember(EmitDefaultValue = false)]
		public BoolSettingsOption ShowHelpPopup = true;
		/// <summary>
		/// The label holds the literal characters &amp;quot; because C# does not decode XML
		/// entities in string literals.
		/// </summary>
		[Settings.UI.OptionUIMetadataAttribute("RefactoringSettings", "Show name suggestions for &quot;Introduce ...&quot; refactorings")]
		[DataMember(EmitDefaultValue = false)]
		public BoolSettingsOption ShowNameSuggestions = true;
		[Settings.UI.OptionUIMetadataAttribute("RefactoringSettings", "Update invocations when executing Add/Create Parameter quick fix")]
		[DataMember(EmitDefaultValue = false)]
		public BoolSettingsOption UpdateInvocations = true;
	}
}
