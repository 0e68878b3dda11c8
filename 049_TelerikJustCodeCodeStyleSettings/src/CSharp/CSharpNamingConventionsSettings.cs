/*
 * Defines the default C# naming rules as one NamingRuleCodeStyleOption per kind of symbol. Each
 * option is built from a list of NamingPolicy entries that name a casing rule, may add a prefix or
 * suffix, and flag one entry as IsPrimary. GetAllNamingStyleOptions gathers the twenty-one naming
 * fields into one list so callers can walk them together, while the AllowedAcronyms option stays
 * outside that list. Every option carries UI metadata under the Naming Conventions group and a
 * DataMember marking for DataContractSerializer. The field initializers set the defaults only for
 * newly constructed instances, because DataContractSerializer does not run initializers when it
 * reads an object back.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Telerik.JustCode.CodeStyleSettings.General;
using NamingPolicy = Telerik.JustCode.CommonLanguageModel.NamingPolicy;

namespace Telerik.JustCode.CodeStyleSettings.CSharp
{
	/// <summary>
	/// The empty namespace keeps the serialized XML free of a namespace, as in the other settings
	/// classes here.
	/// </summary>
	[DataContract(Namespace = "")]
	public class CSharpNamingConventionsSettings : Settings.IStandardDiffMergeStrategy
	{
		/// <summary>
		/// It is public and const, so the attributes below and outside code can both use it as a
		/// constant group name.
		/// </summary>
		public const string NamingConventionsGroupName = "Naming Conventions";

		/// <summary>
		/// Builds a new outer list on each call from the current field values, in a fixed order
		/// that is not declaration order: AnonymousMethodParametersNamingOption comes last,
		/// although it is declared before VariablesNamingOption. Code that matches entries by
		/// position depends on this order. A new naming field must also be added here, or callers
		/// walking this list will not see it.
		/// </summary>
		public List<List<NamingPolicy>> GetAllNamingStyleOptions()
		{
			// Each NamingRuleCodeStyleOption field is accepted where a List<NamingPolicy> is
			// expected, through inheritance or an implicit conversion. The collection initializer
			// adds them one by one, 21 in all.
			return new List<List<NamingPolicy>>
			{
				TypesNamingOption,
				NamespacesNamingOption,
				InterfacesNamingOption,
				ExceptionTypesNamingOption,
				AttributeTypesNamingOption,
				MethodsNamingOption,
				PropertiesNamingOption,
				EventsNamingOption,
				PrivateFieldsNamingOption,
				ProtectedFieldsNamingOption,
				PublicInternalFieldsNamingOption,
				ConstantFieldsNamingOption,
				PrivateNonReadonlyStaticFieldsNamingOption,
				NonPrivateNonReadonlyStaticFieldsNamingOption,
				PrivateReadonlyStaticFieldsNamingOption,
				NonPrivateReadonlyStaticFieldsNamingOption,
				EnumMembersNamingOption,
				MethodParametersNamingOption,
				VariablesNamingOption,
				ConstantVariablesNamingOption,
				AnonymousMethodParametersNamingOption
			};
		}

		/// <summary>
		/// The list literal becomes the option through an implicit conversion. Here the single
		/// policy is PascalCase and is marked primary.
		/// </summary>
		[CodeStyleOptionUIMetadata("C#CodeStyles", NamingConventionsGroupName,
			"Types", AllowEmptyPreview = true)]
		[DataMember(EmitDefaultValue = false)]
		public NamingRuleCodeStyleOption TypesNamingOption = new List<NamingPolicy>
		{
			new NamingPolicy { RuleIdentifier = "PascalCase", IsPrimary = true }
		};

		[CodeStyleOptionUIMetadata("C#CodeStyles", NamingConventionsGroupName,
			"Namespaces", AllowEmptyPreview = true)]
		[DataMember(EmitDefaultValue = false)]
		public NamingRuleCodeStyleOption NamespacesNamingOption = new List<NamingPolicy>
		{
			new NamingPolicy { RuleIdentifier = "PascalCase", IsPrimary = true }
		};

		/// <summary>
		/// The policy pairs a fixed prefix, I, with the PascalCase rule, as in IDisposable.
		/// </summary>
		[CodeStyleOptionUIMetadata("C#CodeStyles", NamingConventionsGroupName,
			"Interfaces", AllowEmptyPreview = true)]
		[DataMember(EmitDefaultValue = false)]
		public NamingRuleCodeStyleOption InterfacesNamingOption = new List<NamingPolicy>
		{
			new NamingPolicy { Prefix = "I", RuleIdentifier = "PascalCase", IsPrimary = true }
		};

		/// <summary>
		/// Follows the same pattern with a suffix instead of a prefix: PascalCase plus Exception,
		/// as in InvalidOperationException. The attribute-type option below does the same with
		/// Attribute.
		/// </summary>
		[CodeStyleOptionUIMetadata("C#CodeStyles", NamingConventionsGroupName,
			"Exception Types", AllowEmptyPreview = true)]
		[DataMember(EmitDefaultValue = false)]
		public NamingRuleCodeStyleOption ExceptionTypesNamingOption = new List<NamingPolicy>
		{
			new NamingPolicy {RuleIdentifier = "PascalCase", Suffix = "Exception", IsPrimary = true}
		};

		[CodeStyleOptionUIMetadata("C#CodeStyles", NamingConventionsGroupName,
			"Attribute Types", AllowEmptyPreview = true)]
		[DataMember(EmitDefaultValue = false)]
		public NamingRuleCodeStyleOption AttributeTypesNamingOption = new List<NamingPolicy>
		{
			new NamingPolicy {RuleIdentifier = "PascalCase", Suffix = "Attribute", IsPrimary = true}
		};

		/// <summary>
		/// This is the only option with two policies: PascalCase is primary, and
		/// PascalCaseUnderscore is a second, non-primary entry.
		/// </summary>
		[CodeStyleOptionUIMetadata("C#CodeStyles", NamingConventionsGroupName,
			"Methods", AllowEmptyPreview = true)]
		[DataMember(EmitDefaultValue = false)]
		public NamingRuleCodeStyleOption MethodsNamingOption = new List<NamingPolicy>
		{
			new NamingPolicy {RuleIdentifier = "PascalCase", IsPrimary = true},
			new NamingPolicy {RuleIdentifier = "PascalCaseUnderscore"}
		};

		[CodeStyleOptionUIMetadata("C#CodeStyles", NamingConventionsGroupName,
			"Properties", AllowEmptyPreview = true)]
		[DataMember(EmitDefaultValue = false)]
		public NamingRuleCodeStyleOption PropertiesNamingOption = new List<NamingPolicy>
		{
			new NamingPolicy { RuleIdentifier = "PascalCase", IsPrimary = true }
		};

		[CodeStyleOptionUIMetadata("C#CodeStyles", NamingConventionsGroupName,
			"Events", AllowEmptyPreview = true)]
		[DataMember(EmitDefaultValue = false)]
		public NamingRuleCodeStyleOption EventsNamingOption = new List<NamingPolicy>
		{
			new NamingPolicy { RuleIdentifier = "PascalCase", IsPrimary = true }
		};

		/// <summary>
		/// Private and protected fields default to CamelCase, while public and internal fields
		/// default to PascalCase, so the split follows accessibility.
		/// </summary>
		[CodeStyleOptionUIMetadata("C#CodeStyles", NamingConventionsGroupName,
			"Private Fields", AllowEmptyPreview = true)]
		[DataMember(EmitDefaultValue = false)]
		public NamingRuleCodeStyleOption PrivateFieldsNamingOption = new List<NamingPolicy>
		{
			new NamingPolicy { RuleIdentifier = "CamelCase", IsPrimary = true }
		};

		[CodeStyleOptionUIMetadata("C#CodeStyles", NamingConventionsGroupName,
			"Protected Fields", AllowEmptyPreview = true)]
		[DataMember(EmitDefaultValue = false)]
		public NamingRuleCodeStyleOption ProtectedFieldsNamingOption = new List<NamingPolicy>
		{
			new NamingPolicy { RuleIdentifier = "CamelCase", IsPrimary = true }
		};

		[CodeStyleOptionUIMetadata("C#CodeStyles", NamingConventionsGroupName,
			"Public and Internal Fields", AllowEmptyPreview = true)]
		[DataMember(EmitDefaultValue = false)]
		public NamingRuleCodeStyleOption PublicInternalFieldsNamingOption = new List<NamingPolicy>
		{
			new NamingPolicy { RuleIdentifier = "PascalCase", IsPrimary = true }
		};

		[CodeStyleOptionUIMetadata("C#CodeStyles", NamingConventionsGroupName,
			"Constant Fields", AllowEmptyPreview = true)]
		[DataMember(EmitDefaultValue = false)]
		public NamingRuleCodeStyleOption ConstantFieldsNamingOption = new List<NamingPolicy>
		{
			new NamingPolicy { RuleIdentifier = "PascalCase", IsPrimary = true }
		};

		/// <summary>
		/// Static fields are split four ways by accessibility and readonly-ness. The private ones
		/// default to CamelCase and the non-private ones to PascalCase, whether readonly or not.
		/// </summary>
		[CodeStyleOptionUIMetadata("C#CodeStyles", NamingConventionsGroupName,
			"Private Static Fields", AllowEmptyPreview = true)]
		[DataMember(EmitDefaultValue = false)]
		public NamingRuleCodeStyleOption PrivateNonReadonlyStaticFieldsNamingOption = new List<NamingPolicy>
		{
			new NamingPolicy { RuleIdentifier = "CamelCase", IsPrimary = true }
		};

		[CodeStyleOptionUIMetadata("C#CodeStyles", NamingConventionsGroupName,
			"Non-Private Static Fields", AllowEmptyPreview = true)]
		[DataMember(EmitDefaultValue = false)]
		public NamingRuleCodeStyleOption NonPrivateNonReadonlyStaticFieldsNamingOption = new List<NamingPolicy>
		{
			new NamingPolicy { RuleIdentifier = "PascalCase", IsPrimary = true }
		};

		[CodeStyleOptionUIMetadata("C#CodeStyles", NamingConventionsGroupName,
			"Private ReadOnly Static Fields", AllowEmptyPreview = true)]
		[DataMember(EmitDefaultValue = false)]
		public NamingRuleCodeStyleOption PrivateReadonlyStaticFieldsNamingOption = new List<NamingPolicy>
		{
			new NamingPolicy { RuleIdentifier = "CamelCase", IsPrimary = true }
		};

		[CodeStyleOptionUIMetadata("C#CodeStyles", NamingConventionsGroupName,
			"Non-Private ReadOnly Static Fields", AllowEmptyPreview = true)]
		[DataMember(EmitDefaultValue = false)]
		public NamingRuleCodeStyleOption NonPrivateReadonlyStaticFieldsNamingOption = new List<NamingPolicy>
		{
			new NamingPolicy { RuleIdentifier = "PascalCase", IsPrimary = true }
		};

		[CodeStyleOptionUIMetadata("C#CodeStyles", NamingConventionsGroupName,
			"Enum Members", AllowEmptyPreview = true)]
		[DataMember(EmitDefaultValue = false)]
		public NamingRuleCodeStyleOption EnumMembersNamingOption = new List<NamingPolicy>
		{
			new NamingPolicy { RuleIdentifier = "PascalCase", IsPrimary = true }
		};

		[CodeStyleOptionUIMetadata("C#CodeStyles", NamingConventionsGroupName,
			"Method Parameters", AllowEmptyPreview = true)]
		[DataMember(EmitDefaultValue = false)]
		public NamingRuleCodeStyleOption MethodParametersNamingOption = new List<NamingPolicy>
		{
			new NamingPolicy { RuleIdentifier = "CamelCase", IsPrimary = true }
		};

		/// <summary>
		/// It is declared here but returned last by GetAllNamingStyleOptions, after
		/// ConstantVariablesNamingOption.
		/// </summary>
		[CodeStyleOptionUIMetadata("C#CodeStyles", NamingConventionsGroupName,
			"Anonymous Method Parameters", AllowEmptyPreview = true)]
		[DataMember(EmitDefaultValue = false)]
		public NamingRuleCodeStyleOption AnonymousMethodParametersNamingOption = new List<NamingPolicy>
		{
			new NamingPolicy { RuleIdentifier = "CamelCase", IsPrimary = true }
		};

		/// <summary>
		/// Ordinary local variables default to CamelCase, like method parameters.
		/// </summary>
		[CodeStyleOptionUIMetadata("C#CodeStyles", NamingConventionsGroupName,
			"Variables", AllowEmptyPreview = true)]
		[DataMember(EmitDefaultValue = false)]
		public NamingRuleCodeStyleOption VariablesNamingOption = new List<NamingPolicy>
		{
			new NamingPolicy { RuleIdentifier = "CamelCase", IsPrimary = true }
		};

		/// <summary>
		/// Constant locals default to PascalCase, unlike ordinary variables, which use CamelCase.
		/// </summary>
		[CodeStyleOptionUIMetadata("C#CodeStyles", NamingConventionsGroupName,
			"Constant Variables", AllowEmptyPreview = true)]
		[DataMember(EmitDefaultValue = false)]
		public NamingRuleCodeStyleOption ConstantVariablesNamingOption = new List<NamingPolicy>
		{
			new NamingPolicy { RuleIdentifier = "PascalCase", IsPrimary = true }
		};

		/// <summary>
		/// This option is not a NamingRuleCodeStyleOption and is not returned by
		/// GetAllNamingStyleOptions. It starts as a freshly constructed instance rather than a
		/// converted list.
		/// </summary>
		[CodeStyleOptionUIMetadata("C#CodeStyles", NamingConventionsGroupName,
			"Allowed Acronyms", AllowEmptyPreview = true)]
		[DataMember(EmitDefaultValue = false)]
		public AllowedAcronymsCodeStyleOption AllowedAcronyms = new AllowedAcronymsCodeStyleOption();
	}
}
