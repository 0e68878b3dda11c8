/*
 * Holds the C# block-usage style choices, with one field for each statement kind: if-else, for,
 * foreach, while, do, using and fixed. Each field starts at BlockUsageBehavior.Always. Every field
 * carries UI metadata that places it under the General and Block usage groups, plus a DataMember
 * marking so DataContractSerializer persists it. The class declares no methods of its own, so it
 * is plain data.
 */
using System.Runtime.Serialization;
using Telerik.JustCode.CodeStyleSettings.General;

namespace Telerik.JustCode.CodeStyleSettings.CSharp
{
	/// <summary>
	/// The empty namespace means the serialized elements carry no XML namespace.
	/// </summary>
	[DataContract(Namespace = "")]
	public class CSharpBlockUsageSettings : Settings.IStandardDiffMergeStrategy
	{
		/// <summary>
		/// Attribute arguments must be compile-time constants, so the group names are const; every
		/// option below passes both of them.
		/// </summary>
		private const string GeneralGroupName = "General";
		private const string BlockUsageGroupName = "Block usage";

		/// <summary>
		/// The enum value converts implicitly to the option type, so each field starts out holding
		/// Always. EmitDefaultValue = false leaves a member out of the serialized data when it
		/// holds its type's default value.
		/// </summary>
		[CodeStyleOptionUIMetadata("C#CodeStyles", GeneralGroupName, BlockUsageGroupName, "Use blocks in if-else statements", AllowEmptyPreview = true)]
		[DataMember(EmitDefaultValue = false)]
		public LearnableEnumCodeStyleOption<BlockUsageBehavior> IfStatements = BlockUsageBehavior.Always;

		[CodeStyleOptionUIMetadata("C#CodeStyles", GeneralGroupName, BlockUsageGroupName, "Use blocks in for statements", AllowEmptyPreview = true)]
		[DataMember(EmitDefaultValue = false)]
		public LearnableEnumCodeStyleOption<BlockUsageBehavior> ForStatements = BlockUsageBehavior.Always;

		[CodeStyleOptionUIMetadata("C#CodeStyles", GeneralGroupName, BlockUsageGroupName, "Use blocks in foreach statements", AllowEmptyPreview = true)]
		[DataMember(EmitDefaultValue = false)]
		public LearnableEnumCodeStyleOption<BlockUsageBehavior> ForEachStatements = BlockUsageBehavior.Always;

		[CodeStyleOptionUIMetadata("C#CodeStyles", GeneralGroupName, BlockUsageGroupName, "Use blocks in while statements", AllowEmptyPreview = true)]
		[DataMember(EmitDefaultValue = false)]
		public LearnableEnumCodeStyleOption<BlockUsageBehavior> WhileStatements = BlockUsageBehavior.Always;

		[CodeStyleOptionUIMetadata("C#CodeStyles", GeneralGroupName, BlockUsageGroupName, "Use blocks in do statements", AllowEmptyPreview = true)]
		[DataMember(EmitDefaultValue = false)]
		public LearnableEnumCodeStyleOption<BlockUsageBehavior> DoStatements = BlockUsageBehavior.Always;

		[CodeStyleOptionUIMetadata("C#CodeStyles", GeneralGroupName, BlockUsageGroupName, "Use blocks in using statements", AllowEmptyPreview = true)]
		[DataMember(EmitDefaultValue = false)]
		public LearnableEnumCodeStyleOption<BlockUsageBehavior> UsingStatements = BlockUsageBehavior.Always;

		/// <summary>
		/// Fixed statements can only appear in unsafe code, but this option has exactly the same
		/// shape and default as the others.
		/// </summary>
		[CodeStyleOptionUIMetadata("C#CodeStyles", GeneralGroupName, BlockUsageGroupName, "Use blocks in fixed statements", AllowEmptyPreview = true)]
		[DataMember(EmitDefaultValue = false)]
		public LearnableEnumCodeStyleOption<BlockUsageBehavior> FixedStatements = BlockUsageBehavior.Always;
	}
}
