using System.Collections.Generic;
using System.Runtime.Serialization;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.CodeStyleSettings.CSharp
{
	/// <summary>
	/// Settings for organizing using directives for a CSharp source file.
	/// </summary>
	[DataContract(Namespace = "")]
	public class CSharpUsingDirectivesSettings : Settings.IStandardDiffMergeStrategy
	{
		public const string UsingDirectivesGroupName = "Using Directives";

		/// <summary>
		/// Optional bool value indicating whether to put the well-known system namespaces at the top.
		/// </summary>
		[CodeStyleOptionUIMetadata("C#CodeStyles", UsingDirectivesGroupName, "Put System.* namespaces on top", AllowEmptyPreview = true)]
		[DataMember(EmitDefaultValue = false)]
		public LearnableBoolCodeStyleOption PutSystemNamespacesOnTop = true;

		[DataMember(EmitDefaultValue = false)]
		[CodeStyleOptionUIMetadata("C#CodeStyles", UsingDirectivesGroupName, "Using directives that should always be imported", AllowEmptyPreview = true)]
		public UsingDirectivesToBeImportedCodeStyleOption NamespacesThatAlwaysShouldBeImported = new List<StringSettingsOption>();

		[DataMember(EmitDefaultValue = false)]
		[CodeStyleOptionUIMetadata("C#CodeStyles", UsingDirectivesGroupName, "Using directives that should never be removed", AllowEmptyPreview = true)]
		public UsingDirectivesNotToBeRemovedCodeStyleOption NamespacesThatNeverShouldBeRemoved = new List<StringSettingsOption>()
		{
			"System",
			"System.Linq"
		};
	}
}
