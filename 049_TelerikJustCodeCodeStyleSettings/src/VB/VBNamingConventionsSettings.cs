/*
 * Defines the default VB naming conventions as one public field per kind of identifier, plus a set
 * of allowed acronyms. Each field holds a list of naming policies. Every list marks one policy as
 * primary, some policies also set a prefix or suffix, and the methods list adds a second policy
 * that is not primary. Fields are serialized as data contract members and carry UI metadata for
 * the VBCodeStyles category and the Naming Conventions group. GetAllNamingStyleOptions gathers the
 * policy lists into one nested list, so callers can walk them without naming each field.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Runtime.Serialization;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CodeStyleSettings.VB
{
    /// <summary>
    ///     Represents base VB naming conventions.
    /// </summary>
    [DataContract(Namespace = "")]
    public class VBNamingConventionsSettings : IStandardDiffMergeStrategy
    {
        /// <summary>
        /// This must be a compile-time constant because the 22 UI metadata attributes below pass it
        /// as their group argument. Changing it moves every naming option and the acronym set to a
        /// new group name.
        /// </summary>
        public const string NamingConventionsGroupName = "Naming Conventions";

        #region IStandardDiffMergeStrategy Members

        /// <summary>
        /// Gets all naming style options.
        /// </summary>
        public List<List<NamingPolicy>> GetAllNamingStyleOptions()
        {
            // Builds a new outer list on each call, holding the 21 naming-policy fields, each
            // passed through the option type's conversion to List<NamingPolicy>. The order follows
            // the field declarations, except that constant variables come before anonymous method
            // parameters. A caller that matches entries by position must use this order.
            // AllowedAcronyms is a different option type and is not included. A new naming field
            // will not appear in the result unless it is also added here.
            return new List<List<NamingPolicy>>
            {
                this.TypesNamingOption,
                this.NamespacesNamingOption,
                this.InterfacesNamingOption,
                this.ExceptionTypesNamingOption,
                this.AttributeTypesNamingOption,
                this.MethodsNamingOption,
                this.PropertiesNamingOption,
                this.EventsNamingOption,
                this.PrivateFieldsNamingOption,
                this.ProtectedFieldsNamingOption,
                this.PublicInternalFieldsNamingOption,
                this.ConstantFieldsNamingOption,
                this.PrivateNonReadonlyStaticFieldsNamingOption,
                this.NonPrivateNonReadonlyStaticFieldsNamingOption,
                this.PrivateReadonlyStaticFieldsNamingOption,
                this.NonPrivateReadonlyStaticFieldsNamingOption,
                this.EnumMembersNamingOption,
                this.MethodParametersNamingOption,
                this.VariablesNamingOption,
                this.ConstantVariablesNamingOption,
                this.AnonymousMethodParametersNamingOption
            };
        }

        #endregion

        #region Types

        /// <summary>
        ///     Represents naming conventions applied to type names.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("VBCodeStyles", NamingConventionsGroupName, "Types", AllowEmptyPreview = true)]
        public NamingRuleCodeStyleOption TypesNamingOption = new List<NamingPolicy>
        {
            new NamingPolicy
            {
                // Type names get a single primary policy with no prefix or suffix. Like every
                // field in this class, this initializer runs only when the object is constructed,
                // so data read by the data contract serializer that lacks this member leaves the
                // field at its type's default.
                RuleIdentifier = "PascalCase",
                IsPrimary = true
            }
        };

        #endregion

        #region Namespaces

        /// <summary>
        ///     Represents naming conventions applied to namespaces.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("VBCodeStyles", NamingConventionsGroupName, "Namespaces", AllowEmptyPreview = true)]
        public NamingRuleCodeStyleOption NamespacesNamingOption = new List<NamingPolicy>
        {
            new NamingPolicy
            {
                // Namespaces use the same single primary PascalCase policy as types, but each
                // initializer builds its own list. Changing one field's defaults leaves the other
                // untouched.
                RuleIdentifier = "PascalCase",
                IsPrimary = true
            }
        };

        #endregion

        #region Interfaces

        /// <summary>
        ///     Represents naming conventions applied to interface names.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("VBCodeStyles", NamingConventionsGroupName, "Interfaces", AllowEmptyPreview = true)]
        public NamingRuleCodeStyleOption InterfacesNamingOption = new List<NamingPolicy>
        {
            new NamingPolicy
            {
                // The prefix is set on the same policy as the rule identifier. The primary
                // interface rule therefore combines a leading "I" with PascalCase in one policy
                // rather than two.
                Prefix = "I",
                RuleIdentifier = "PascalCase",
                IsPrimary = true
            }
        };

        #endregion

        #region Exception Types

        /// <summary>
        ///     Represents naming conventions applied to exception type names.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("VBCodeStyles", NamingConventionsGroupName, "Exception Types", AllowEmptyPreview = true)]
        public NamingRuleCodeStyleOption ExceptionTypesNamingOption = new List<NamingPolicy>
        {
            new NamingPolicy
            {
                // Exception types add a suffix instead of a prefix, and both the suffix and the
                // rule sit on the single primary policy.
                RuleIdentifier = "PascalCase",
                Suffix = "Exception",
                IsPrimary = true
            }
        };

        #endregion

        #region Attribute Types

        /// <summary>
        ///     Represents naming conventions applied to attribute type names.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("VBCodeStyles", NamingConventionsGroupName, "Attribute Types", AllowEmptyPreview = true)]
        public NamingRuleCodeStyleOption AttributeTypesNamingOption = new List<NamingPolicy>
        {
            new NamingPolicy
            {
                // Attribute types follow the exception pattern: PascalCase with a suffix, on one
                // primary policy.
                RuleIdentifier = "PascalCase",
                Suffix = "Attribute",
                IsPrimary = true
            }
        };

        #endregion

        #region Methods

        /// <summary>
        ///     Represents naming conventions applied to methods.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("VBCodeStyles", NamingConventionsGroupName, "Methods", AllowEmptyPreview = true)]
        public NamingRuleCodeStyleOption MethodsNamingOption = new List<NamingPolicy>
        {
            new NamingPolicy
            {
                // This is the only list with two policies. PascalCase comes first and is primary,
                // while PascalCaseUnderscore leaves IsPrimary unset, so it keeps that property's
                // default value.
                RuleIdentifier = "PascalCase",
                IsPrimary = true
            },
            new NamingPolicy
            {
                RuleIdentifier = "PascalCaseUnderscore",
            }
        };

        #endregion

        #region Properties

        /// <summary>
        ///     Represents naming conventions applied to properties.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("VBCodeStyles", NamingConventionsGroupName, "Properties", AllowEmptyPreview = true)]
        public NamingRuleCodeStyleOption PropertiesNamingOption = new List<NamingPolicy>
        {
            new NamingPolicy
            {
                // Properties share the single primary PascalCase policy also used for types,
                // namespaces and the primary method rule.
                RuleIdentifier = "PascalCase",
                IsPrimary = true
            }
        };

        #endregion

        #region Events

        /// <summary>
        ///     Represents naming conventions applied to events.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("VBCodeStyles", NamingConventionsGroupName, "Events", AllowEmptyPreview = true)]
        public NamingRuleCodeStyleOption EventsNamingOption = new List<NamingPolicy>
        {
            new NamingPolicy
            {
                // The trailing comma after the policy adds no second entry, so this list holds
                // exactly one primary policy.
                RuleIdentifier = "PascalCase",
                IsPrimary = true
            },
        };

        #endregion

        #region Instance Fields

        /// <summary>
        ///     Represents naming conventions applied to instance (non-static) private fields.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("VBCodeStyles", NamingConventionsGroupName, "Private Fields", AllowEmptyPreview = true)]
        public NamingRuleCodeStyleOption PrivateFieldsNamingOption = new List<NamingPolicy>
        {
            new NamingPolicy
            {
                // Instance field defaults split on visibility: private and protected fields use
                // CamelCase, while public and internal fields use PascalCase.
                RuleIdentifier = "CamelCase",
                IsPrimary = true
            }
        };

        /// <summary>
        ///     Represents naming conventions applied to instance (non-static) protected fields.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("VBCodeStyles", NamingConventionsGroupName, "Protected Fields", AllowEmptyPreview = true)]
        public NamingRuleCodeStyleOption ProtectedFieldsNamingOption = new List<NamingPolicy>
        {
            new NamingPolicy
            {
                // Protected instance fields follow the private default, CamelCase, rather than the
                // PascalCase given to public and internal fields.
                RuleIdentifier = "CamelCase",
                IsPrimary = true
            }
        };

        /// <summary>
        ///     Represents naming conventions applied to instance (non-static) public and internal fields.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("VBCodeStyles", NamingConventionsGroupName, "Public and Internal Fields", AllowEmptyPreview = true)]
        public NamingRuleCodeStyleOption PublicInternalFieldsNamingOption = new List<NamingPolicy>
        {
            new NamingPolicy
            {
                // One list covers both public and internal instance fields, so the two kinds
                // cannot get different defaults without splitting this field.
                RuleIdentifier = "PascalCase",
                IsPrimary = true
            }
        };

        #endregion

        #region Constant Fields

        /// <summary>
        ///     Represents naming conventions applied to constant fields.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("VBCodeStyles", NamingConventionsGroupName, "Constant Fields", AllowEmptyPreview = true)]
        public NamingRuleCodeStyleOption ConstantFieldsNamingOption = new List<NamingPolicy>
        {
            new NamingPolicy
            {
                // Constant fields take PascalCase with no split by visibility, unlike the instance
                // and static field lists, whose default depends on whether the field is private.
                RuleIdentifier = "PascalCase",
                IsPrimary = true
            }
        };

        #endregion

        #region Static Fields

        /// <summary>
        ///     Represents naming conventions applied to non-readonly static private fields.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("VBCodeStyles", NamingConventionsGroupName, "Private Static Fields", AllowEmptyPreview = true)]
        public NamingRuleCodeStyleOption PrivateNonReadonlyStaticFieldsNamingOption = new List<NamingPolicy>
        {
            new NamingPolicy
            {
                // Static fields are split four ways, by readonly and by visibility. Private ones,
                // readonly or not, default to CamelCase.
                RuleIdentifier = "CamelCase",
                IsPrimary = true
            }
        };

        /// <summary>
        ///     Represents naming conventions applied to non-readonly static non-private fields.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("VBCodeStyles", NamingConventionsGroupName, "Non-Private Static Fields", AllowEmptyPreview = true)]
        public NamingRuleCodeStyleOption NonPrivateNonReadonlyStaticFieldsNamingOption = new List<NamingPolicy>
        {
            new NamingPolicy
            {
                // Non-private static fields that are not readonly default to PascalCase, matching
                // the public and internal instance field default.
                RuleIdentifier = "PascalCase",
                IsPrimary = true
            }
        };

        /// <summary>
        ///     Represents naming conventions applied to readonly static private fields.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("VBCodeStyles", NamingConventionsGroupName, "Private ReadOnly Static Fields", AllowEmptyPreview = true)]
        public NamingRuleCodeStyleOption PrivateReadonlyStaticFieldsNamingOption = new List<NamingPolicy>
        {
            new NamingPolicy
            {
                // Readonly does not change the default here: private readonly static fields use
                // the same CamelCase as private non-readonly ones.
                RuleIdentifier = "CamelCase",
                IsPrimary = true
            }
        };

        /// <summary>
        ///     Represents naming conventions applied to readonly static non-private fields.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("VBCodeStyles", NamingConventionsGroupName, "Non-Private ReadOnly Static Fields", AllowEmptyPreview = true)]
        public NamingRuleCodeStyleOption NonPrivateReadonlyStaticFieldsNamingOption = new List<NamingPolicy>
        {
            new NamingPolicy
            {
                // Non-private readonly static fields match the non-readonly case and use
                // PascalCase.
                RuleIdentifier = "PascalCase",
                IsPrimary = true
            }
        };

        #endregion

        #region Enum Members

        /// <summary>
        ///     Represents naming conventions applied to enum members.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("VBCodeStyles", NamingConventionsGroupName, "Enum Members", AllowEmptyPreview = true)]
        public NamingRuleCodeStyleOption EnumMembersNamingOption = new List<NamingPolicy>
        {
            new NamingPolicy
            {
                // Enum members get a single primary PascalCase policy with no prefix or suffix.
                RuleIdentifier = "PascalCase",
                IsPrimary = true
            }
        };

        #endregion

        #region Parameters

        /// <summary>
        ///     Represents naming conventions applied to parameters of non anonymous methods.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("VBCodeStyles", NamingConventionsGroupName, "Method Parameters", AllowEmptyPreview = true)]
        public NamingRuleCodeStyleOption MethodParametersNamingOption = new List<NamingPolicy>
        {
            new NamingPolicy
            {
                // Parameters of named methods default to CamelCase. Anonymous method parameters
                // have their own list with the same default, so the two can be changed
                // independently.
                RuleIdentifier = "CamelCase",
                IsPrimary = true
            }
        };

        /// <summary>
        ///     Represents naming conventions applied to anonymous method parameters.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("VBCodeStyles", NamingConventionsGroupName, "Anonymous Method Parameters", AllowEmptyPreview = true)]
        public NamingRuleCodeStyleOption AnonymousMethodParametersNamingOption = new List<NamingPolicy>
        {
            new NamingPolicy
            {
                // Although this list is declared next to method parameters, it is the last entry
                // in GetAllNamingStyleOptions, placed after constant variables.
                RuleIdentifier = "CamelCase",
                IsPrimary = true
            }
        };

        #endregion

        #region Local Variables

        /// <summary>
        ///     Represents naming conventions applied to local variables.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("VBCodeStyles", NamingConventionsGroupName, "Variables", AllowEmptyPreview = true)]
        public NamingRuleCodeStyleOption VariablesNamingOption = new List<NamingPolicy>
        {
            new NamingPolicy
            {
                // Local variables default to CamelCase, while constant locals below use
                // PascalCase, matching the constant field default.
                RuleIdentifier = "CamelCase",
                IsPrimary = true
            }
        };

        /// <summary>
        ///     Represents naming conventions applied to constant local variables.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("VBCodeStyles", NamingConventionsGroupName, "Constant Variables", AllowEmptyPreview = true)]
        public NamingRuleCodeStyleOption ConstantVariablesNamingOption = new List<NamingPolicy>
        {
            new NamingPolicy
            {
                // Constant locals default to PascalCase. The trailing comma after IsPrimary is
                // allowed in an object initializer and has no effect.
                RuleIdentifier = "PascalCase",
                IsPrimary = true,
            }
        };

        #endregion

        #region Allowed Acronyms

        /// <summary>
        /// Represents a set of allowed acronyms.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("VBCodeStyles", NamingConventionsGroupName, "Allowed Acronyms", AllowEmptyPreview = true)]
        public AllowedAcronymsCodeStyleOption AllowedAcronyms = new AllowedAcronymsCodeStyleOption();

        #endregion
    }
}
