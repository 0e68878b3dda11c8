/*
 * Answers code-style questions for a given language by reading either the C# or the VB settings
 * object from an IUserSettingsObjectProvider and returning one value taken from it. Every
 * per-language method switches on the exact strings "C#" and "VB.NET". Any other string, including
 * null or a different spelling or case, matches neither case and gets a fallback: false, an empty
 * set, an empty sequence, or a one-element list holding NamingPolicy.DefaultNamingPolicy. A few
 * methods take no language and merge both settings objects, C# first. The class keeps no state, so
 * each call goes back to the provider's Get<T>.
 */
using System.Collections.Generic;
using System.Linq;

using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CodeStyleSettings.VB;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.CodeStyleSettings
{
    /// <summary>
    /// Stateless facade with no fields, so its methods can be called in any order and from any
    /// caller that holds a provider.
    /// </summary>
    public static class CrossLanguageCodeStyleAccess
    {
        /// <summary>
        /// Only the Always behavior counts as true; every other ArrangeThisQualifierBehavior value
        /// gives false. C# reads ArrangeThisQualifier and VB reads ArrangeMeQualifier, but both use
        /// the same enum, so one comparison rule covers both languages.
        /// </summary>
        public static bool UseThisQualifier(IUserSettingsObjectProvider sharedSettingsReadAccess, string language)
        {
            switch (language)
            {
                case "C#":
                    return sharedSettingsReadAccess.Get<CSharpCodeStyleSettings>().General.ArrangeThisQualifier.Value
                           == ArrangeThisQualifierBehavior.Always;
                case "VB.NET":
                    return sharedSettingsReadAccess.Get<VBCodeStyleSettings>().General.ArrangeMeQualifier.Value ==
                           ArrangeThisQualifierBehavior.Always;
            }
            return false;
        }

        /// <summary>
        /// Returns true only for Always. OnlyIfObvious gives false here and is reported by
        /// UseImplicitlyTypedVariablesIfTypeIsObvious instead, so for one stored value at most one
        /// of the two methods returns true.
        /// </summary>
        public static bool UseImplicitlyTypedVariables(IUserSettingsObjectProvider sharedSettingsReadAccess,
                                                       string language)
        {
            switch (language)
            {
                case "C#":
                    return sharedSettingsReadAccess.Get<CSharpCodeStyleSettings>().General.UseImplicitlyTypedVariable.
                           Value == UseImplicitlyTypedVariableBehavior.Always;
                case "VB.NET":
                    return sharedSettingsReadAccess.Get<VBCodeStyleSettings>().General.UseImplicitlyTypedVariable.
                           Value == UseImplicitlyTypedVariableBehavior.Always;
            }
            return false;
        }

        /// <summary>
        /// The counterpart to UseImplicitlyTypedVariables: true only when the stored behavior is
        /// exactly OnlyIfObvious. A setting of Always makes this return false, so a caller checking
        /// only this method would miss that case.
        /// </summary>
        public static bool UseImplicitlyTypedVariablesIfTypeIsObvious(
            IUserSettingsObjectProvider sharedSettingsReadAccess, string language)
        {
            switch (language)
            {
                case "C#":
                    return
                        sharedSettingsReadAccess.Get<CSharpCodeStyleSettings>().General.UseImplicitlyTypedVariable.Value ==
                        UseImplicitlyTypedVariableBehavior.OnlyIfObvious;
                case "VB.NET":
                    return sharedSettingsReadAccess.Get<VBCodeStyleSettings>().General.UseImplicitlyTypedVariable.Value ==
                           UseImplicitlyTypedVariableBehavior.OnlyIfObvious;
            }
            return false;
        }

        /// <summary>
        /// The stored bool is returned as is, with no mapping from an enum as in the methods above.
        /// </summary>
        public static bool AddDocumentation(IUserSettingsObjectProvider sharedSettingsReadAccess, string language)
        {
            switch (language)
            {
                case "C#":
                    return sharedSettingsReadAccess.Get<CSharpCodeStyleSettings>().General.AddDocumentation.Value;
                case "VB.NET":
                    return sharedSettingsReadAccess.Get<VBCodeStyleSettings>().General.AddDocumentation.Value;
            }
            return false;
        }

        /// <summary>
        /// Both languages keep this flag under UsingDirectivesSettings, so VB reads a property of
        /// the same name. An unrecognized language gives false, which means no reordering of System
        /// namespaces.
        /// </summary>
        public static bool PutSystemNamespacesOnTop(IUserSettingsObjectProvider sharedSettingsReadAccess,
                                                    string language)
        {
            switch (language)
            {
                case "C#":
                    return
                        sharedSettingsReadAccess.Get<CSharpCodeStyleSettings>().UsingDirectivesSettings.
                            PutSystemNamespacesOnTop.Value;
                case "VB.NET":
                    return
                        sharedSettingsReadAccess.Get<VBCodeStyleSettings>().UsingDirectivesSettings.
                            PutSystemNamespacesOnTop.Value;
            }
            return false;
        }

        /// <summary>
        /// Merges the never-removed and always-imported namespace sets into one set. Example:
        /// never-removed {System, System.Linq} and always-imported {System, System.Text} give
        /// {System, System.Linq, System.Text}, because the shared System entry collapses. For an
        /// unrecognized language both helpers return empty sets, so the result is empty.
        /// </summary>
        public static HashSet<string> GetAllDirectives(
            IUserSettingsObjectProvider sharedSettingsReadAccess, string language)
        {
            HashSet<string> neverRemovedDirectives =
                GetDirectivesThatsShouldNeverBeRemoved(sharedSettingsReadAccess, language);

            HashSet<string> importedDirectives = GetDirectivesThatsShouldAlwayBeImported(sharedSettingsReadAccess, language);

            // A new set is filled, so the caller gets one object that holds both inputs while
            // leaving the two helper results unchanged.
            var directives = new HashSet<string>();
            directives.UnionWith(neverRemovedDirectives);
            directives.UnionWith(importedDirectives);

            return directives;
        }

        /// <summary>
        /// Reads the list of StringSettingsOption for the language and flattens it to a set of
        /// plain strings through ConvertDirectivesToString.
        /// </summary>
        public static HashSet<string> GetDirectivesThatsShouldNeverBeRemoved(
            IUserSettingsObjectProvider sharedSettingsReadAccess, string language)
        {
            List<StringSettingsOption> settings;

            switch (language)
            {
                case "C#":
                    settings = sharedSettingsReadAccess.Get<CSharpCodeStyleSettings>().UsingDirectivesSettings.NamespacesThatNeverShouldBeRemoved.Value;
                    break;
                case "VB.NET":
                    settings = sharedSettingsReadAccess.Get<VBCodeStyleSettings>().UsingDirectivesSettings.NamespacesThatNeverShouldBeRemoved.Value;
                    break;
                // Returning early here keeps ConvertDirectivesToString from ever seeing an
                // unassigned list. It also lets the compiler prove that settings is assigned on
                // the path below.
                default:
                    return new HashSet<string>();
            }

            return ConvertDirectivesToString(settings);
        }

        /// <summary>
        /// Same shape as GetDirectivesThatsShouldNeverBeRemoved, but it reads the always-imported
        /// namespace list instead.
        /// </summary>
        public static HashSet<string> GetDirectivesThatsShouldAlwayBeImported(
            IUserSettingsObjectProvider sharedSettingsReadAccess, string language)
        {
            List<StringSettingsOption> settings;

            switch (language)
            {
                case "C#":
                    settings = sharedSettingsReadAccess.Get<CSharpCodeStyleSettings>().UsingDirectivesSettings.NamespacesThatAlwaysShouldBeImported.Value;
                    break;
                case "VB.NET":
                    settings = sharedSettingsReadAccess.Get<VBCodeStyleSettings>().UsingDirectivesSettings.NamespacesThatAlwaysShouldBeImported.Value;
                    break;
                // An unrecognized language gets a fresh empty set, so the caller may add to it
                // without touching shared state.
                default:
                    return new HashSet<string>();
            }

            return ConvertDirectivesToString(settings);
        }

        /// <summary>
        /// Copies each option's Value into a HashSet. Duplicates are dropped by ordinal,
        /// case-sensitive string equality, so "System" and "system" stay as two entries. An empty
        /// list gives an empty set, and the list itself must not be null because foreach would
        /// throw.
        /// </summary>
        private static HashSet<string> ConvertDirectivesToString(List<StringSettingsOption> directives)
        {
            var directivesList = new HashSet<string>();
            foreach (var stringSettingsOption in directives)
            {
                directivesList.Add(stringSettingsOption.Value);
            }
            return directivesList;
        }

        /// <summary>
        /// Language-independent: concatenates every naming-style list from the C# settings,
        /// followed by those from the VB settings. Nothing is deduplicated, so the outer count is
        /// the sum of both sources, and identical lists from the two languages both appear.
        /// </summary>
        public static List<List<NamingPolicy>> GetAllNamingStyleOptions(IUserSettingsObjectProvider sharedSettingsReadAccess)
        {
            var policies = new List<List<NamingPolicy>>();

            policies.AddRange(sharedSettingsReadAccess.Get<CSharpCodeStyleSettings>().NamingConventionsSettings.GetAllNamingStyleOptions());
            policies.AddRange(sharedSettingsReadAccess.Get<VBCodeStyleSettings>().NamingConventionsSettings.GetAllNamingStyleOptions());

            return policies;
        }

        /// <summary>
        /// Pattern shared by every Get…NamingPolicies method below: pick the settings object by
        /// language, then return the Value of one option under NamingConventionsSettings. For "C#"
        /// or "VB.NET" the stored list comes back directly. Any other language gets a fallback
        /// list.
        /// </summary>
        public static List<NamingPolicy> GetTypesNamingPolicies(IUserSettingsObjectProvider sharedSettingsReadAccess, string language)
        {
            switch (language)
            {
                case "C#":
                    return sharedSettingsReadAccess.Get<CSharpCodeStyleSettings>().NamingConventionsSettings.TypesNamingOption.Value;
                case "VB.NET":
                    return sharedSettingsReadAccess.Get<VBCodeStyleSettings>().NamingConventionsSettings.TypesNamingOption.Value;
            }

            // The fallback is a fresh list holding a single DefaultNamingPolicy. Callers therefore
            // always get at least one policy to apply for an unknown language, and changing this
            // list affects no stored setting.
            return new List<NamingPolicy> { NamingPolicy.DefaultNamingPolicy };
        }

        /// <summary>
        /// Reads the namespace naming option; an unknown language gets the single-default fallback
        /// list.
        /// </summary>
        public static List<NamingPolicy> GetNamespacesNamingPolicies(IUserSettingsObjectProvider sharedSettingsReadAccess, string language)
        {
            switch (language)
            {
                case "C#":
                    return sharedSettingsReadAccess.Get<CSharpCodeStyleSettings>().NamingConventionsSettings.NamespacesNamingOption.Value;
                case "VB.NET":
                    return sharedSettingsReadAccess.Get<VBCodeStyleSettings>().NamingConventionsSettings.NamespacesNamingOption.Value;
            }

            return new List<NamingPolicy> { NamingPolicy.DefaultNamingPolicy };
        }

        /// <summary>
        /// Interfaces have their own option, separate from TypesNamingOption, so a rule for types
        /// does not carry over to interfaces.
        /// </summary>
        public static List<NamingPolicy> GetInterfacesNamingPolicies(IUserSettingsObjectProvider sharedSettingsReadAccess, string language)
        {
            switch (language)
            {
                case "C#":
                    return sharedSettingsReadAccess.Get<CSharpCodeStyleSettings>().NamingConventionsSettings.InterfacesNamingOption.Value;
                case "VB.NET":
                    return sharedSettingsReadAccess.Get<VBCodeStyleSettings>().NamingConventionsSettings.InterfacesNamingOption.Value;
            }

            return new List<NamingPolicy> { NamingPolicy.DefaultNamingPolicy };
        }

        /// <summary>
        /// Exception types are read from their own option, so they can follow a naming rule
        /// different from other types.
        /// </summary>
        public static List<NamingPolicy> GetExceptionTypesNamingPolicies(
            IUserSettingsObjectProvider sharedSettingsReadAccess, string language)
        {
            switch (language)
            {
                case "C#":
                    return sharedSettingsReadAccess.Get<CSharpCodeStyleSettings>().NamingConventionsSettings.ExceptionTypesNamingOption.Value;
                case "VB.NET":
                    return sharedSettingsReadAccess.Get<VBCodeStyleSettings>().NamingConventionsSettings.ExceptionTypesNamingOption.Value;
            }

            return new List<NamingPolicy> { NamingPolicy.DefaultNamingPolicy };
        }

        /// <summary>
        /// Attribute types likewise have a dedicated option with the same single-default fallback.
        /// </summary>
        public static List<NamingPolicy> GetAttributeTypesNamingPolicies(IUserSettingsObjectProvider sharedSettingsReadAccess, string language)
        {
            switch (language)
            {
                case "C#":
                    return sharedSettingsReadAccess.Get<CSharpCodeStyleSettings>().NamingConventionsSettings.AttributeTypesNamingOption.Value;
                case "VB.NET":
                    return sharedSettingsReadAccess.Get<VBCodeStyleSettings>().NamingConventionsSettings.AttributeTypesNamingOption.Value;
            }

            return new List<NamingPolicy> { NamingPolicy.DefaultNamingPolicy };
        }

        /// <summary>
        /// Reads the method naming option; the fallback matches the other naming getters.
        /// </summary>
        public static List<NamingPolicy> GetMethodsNamingPolicies(IUserSettingsObjectProvider sharedSettingsReadAccess, string language)
        {
            switch (language)
            {
                case "C#":
                    return sharedSettingsReadAccess.Get<CSharpCodeStyleSettings>().NamingConventionsSettings.MethodsNamingOption.Value;
                case "VB.NET":
                    return sharedSettingsReadAccess.Get<VBCodeStyleSettings>().NamingConventionsSettings.MethodsNamingOption.Value;
            }

            return new List<NamingPolicy> { NamingPolicy.DefaultNamingPolicy };
        }

        /// <summary>
        /// Properties are looked up under PropertiesNamingOption for the chosen language.
        /// </summary>
        public static List<NamingPolicy> GetPropertiesNamingPolicies(IUserSettingsObjectProvider sharedSettingsReadAccess, string language)
        {
            switch (language)
            {
                case "C#":
                    return sharedSettingsReadAccess.Get<CSharpCodeStyleSettings>().NamingConventionsSettings.PropertiesNamingOption.Value;
                case "VB.NET":
                    return sharedSettingsReadAccess.Get<VBCodeStyleSettings>().NamingConventionsSettings.PropertiesNamingOption.Value;
            }

            return new List<NamingPolicy> { NamingPolicy.DefaultNamingPolicy };
        }

        /// <summary>
        /// Events are looked up under EventsNamingOption, falling back as the other getters do.
        /// </summary>
        public static List<NamingPolicy> GetEventsNamingPolicies(IUserSettingsObjectProvider sharedSettingsReadAccess, string language)
        {
            switch (language)
            {
                case "C#":
                    return sharedSettingsReadAccess.Get<CSharpCodeStyleSettings>().NamingConventionsSettings.EventsNamingOption.Value;
                case "VB.NET":
                    return sharedSettingsReadAccess.Get<VBCodeStyleSettings>().NamingConventionsSettings.EventsNamingOption.Value;
            }

            return new List<NamingPolicy> { NamingPolicy.DefaultNamingPolicy };
        }

        /// <summary>
        /// Fields are split by accessibility: private here, protected and public/internal in the
        /// next two getters, each read from its own option.
        /// </summary>
        public static List<NamingPolicy> GetPrivateFieldsNamingPolicies(IUserSettingsObjectProvider sharedSettingsReadAccess, string language)
        {
            switch (language)
            {
                case "C#":
                    return sharedSettingsReadAccess.Get<CSharpCodeStyleSettings>().NamingConventionsSettings.PrivateFieldsNamingOption.Value;
                case "VB.NET":
                    return sharedSettingsReadAccess.Get<VBCodeStyleSettings>().NamingConventionsSettings.PrivateFieldsNamingOption.Value;
            }

            return new List<NamingPolicy> { NamingPolicy.DefaultNamingPolicy };
        }

        /// <summary>
        /// Protected fields use an option that is separate from both private and public/internal
        /// fields.
        /// </summary>
        public static List<NamingPolicy> GetProtectedFieldsNamingPolicies(IUserSettingsObjectProvider sharedSettingsReadAccess, string language)
        {
            switch (language)
            {
                case "C#":
                    return sharedSettingsReadAccess.Get<CSharpCodeStyleSettings>().NamingConventionsSettings.ProtectedFieldsNamingOption.Value;
                case "VB.NET":
                    return sharedSettingsReadAccess.Get<VBCodeStyleSettings>().NamingConventionsSettings.ProtectedFieldsNamingOption.Value;
            }

            return new List<NamingPolicy> { NamingPolicy.DefaultNamingPolicy };
        }

        /// <summary>
        /// Public and internal fields share one option, so they cannot be configured separately
        /// through this method.
        /// </summary>
        public static List<NamingPolicy> GetPublicInternalFieldsNamingPolicies(IUserSettingsObjectProvider sharedSettingsReadAccess, string language)
        {
            switch (language)
            {
                case "C#":
                    return sharedSettingsReadAccess.Get<CSharpCodeStyleSettings>().NamingConventionsSettings.PublicInternalFieldsNamingOption.Value;
                case "VB.NET":
                    return sharedSettingsReadAccess.Get<VBCodeStyleSettings>().NamingConventionsSettings.PublicInternalFieldsNamingOption.Value;
            }

            return new List<NamingPolicy> { NamingPolicy.DefaultNamingPolicy };
        }

        /// <summary>
        /// Constant fields have their own option, apart from the accessibility-based field getters
        /// above.
        /// </summary>
        public static List<NamingPolicy> GetConstantFieldsNamingPolicies(IUserSettingsObjectProvider sharedSettingsReadAccess, string language)
        {
            switch (language)
            {
                case "C#":
                    return sharedSettingsReadAccess.Get<CSharpCodeStyleSettings>().NamingConventionsSettings.ConstantFieldsNamingOption.Value;
                case "VB.NET":
                    return sharedSettingsReadAccess.Get<VBCodeStyleSettings>().NamingConventionsSettings.ConstantFieldsNamingOption.Value;
            }

            return new List<NamingPolicy> { NamingPolicy.DefaultNamingPolicy };
        }

        /// <summary>
        /// Static fields form a two-by-two grid, private or non-private crossed with readonly or
        /// non-readonly, and each cell has its own option. This getter is the private, non-readonly
        /// cell.
        /// </summary>
        public static List<NamingPolicy> GetPrivateNonReadonlyStaticFieldsNamingPolicies(IUserSettingsObjectProvider sharedSettingsReadAccess, string language)
        {
            switch (language)
            {
                case "C#":
                    return sharedSettingsReadAccess.Get<CSharpCodeStyleSettings>().NamingConventionsSettings.PrivateNonReadonlyStaticFieldsNamingOption.Value;
                case "VB.NET":
                    return sharedSettingsReadAccess.Get<VBCodeStyleSettings>().NamingConventionsSettings.PrivateNonReadonlyStaticFieldsNamingOption.Value;
            }

            return new List<NamingPolicy> { NamingPolicy.DefaultNamingPolicy };
        }

        /// <summary>
        /// Non-private, non-readonly cell of the static-field grid.
        /// </summary>
        public static List<NamingPolicy> GetNonPrivateNonReadonlyStaticFieldsNamingPolicies(IUserSettingsObjectProvider sharedSettingsReadAccess, string language)
        {
            switch (language)
            {
                case "C#":
                    return sharedSettingsReadAccess.Get<CSharpCodeStyleSettings>().NamingConventionsSettings.NonPrivateNonReadonlyStaticFieldsNamingOption.Value;
                case "VB.NET":
                    return sharedSettingsReadAccess.Get<VBCodeStyleSettings>().NamingConventionsSettings.NonPrivateNonReadonlyStaticFieldsNamingOption.Value;
            }

            return new List<NamingPolicy> { NamingPolicy.DefaultNamingPolicy };
        }

        /// <summary>
        /// Private, readonly cell of the static-field grid.
        /// </summary>
        public static List<NamingPolicy> GetPrivateReadonlyStaticFieldsNamingPolicies(IUserSettingsObjectProvider sharedSettingsReadAccess, string language)
        {
            switch (language)
            {
                case "C#":
                    return sharedSettingsReadAccess.Get<CSharpCodeStyleSettings>().NamingConventionsSettings.PrivateReadonlyStaticFieldsNamingOption.Value;
                case "VB.NET":
                    return sharedSettingsReadAccess.Get<VBCodeStyleSettings>().NamingConventionsSettings.PrivateReadonlyStaticFieldsNamingOption.Value;
            }

            return new List<NamingPolicy> { NamingPolicy.DefaultNamingPolicy };
        }

        /// <summary>
        /// Non-private, readonly cell of the static-field grid; it completes the four static-field
        /// variants.
        /// </summary>
        public static List<NamingPolicy> GetNonPrivateReadonlyStaticFieldsNamingPolicies(IUserSettingsObjectProvider sharedSettingsReadAccess, string language)
        {
            switch (language)
            {
                case "C#":
                    return sharedSettingsReadAccess.Get<CSharpCodeStyleSettings>().NamingConventionsSettings.NonPrivateReadonlyStaticFieldsNamingOption.Value;
                case "VB.NET":
                    return sharedSettingsReadAccess.Get<VBCodeStyleSettings>().NamingConventionsSettings.NonPrivateReadonlyStaticFieldsNamingOption.Value;
            }

            return new List<NamingPolicy> { NamingPolicy.DefaultNamingPolicy };
        }

        /// <summary>
        /// Enum members are read from EnumMembersNamingOption, with the usual single-default
        /// fallback.
        /// </summary>
        public static List<NamingPolicy> GetEnumMembersNamingPolicies(IUserSettingsObjectProvider sharedSettingsReadAccess, string language)
        {
            switch (language)
            {
                case "C#":
                    return sharedSettingsReadAccess.Get<CSharpCodeStyleSettings>().NamingConventionsSettings.EnumMembersNamingOption.Value;
                case "VB.NET":
                    return sharedSettingsReadAccess.Get<VBCodeStyleSettings>().NamingConventionsSettings.EnumMembersNamingOption.Value;
            }

            return new List<NamingPolicy> { NamingPolicy.DefaultNamingPolicy };
        }

        /// <summary>
        /// Method parameters are kept apart from anonymous-method parameters, which the next getter
        /// reads.
        /// </summary>
        public static List<NamingPolicy> GetMethodParametersNamingPolicies(IUserSettingsObjectProvider sharedSettingsReadAccess, string language)
        {
            switch (language)
            {
                case "C#":
                    return sharedSettingsReadAccess.Get<CSharpCodeStyleSettings>().NamingConventionsSettings.MethodParametersNamingOption.Value;
                case "VB.NET":
                    return sharedSettingsReadAccess.Get<VBCodeStyleSettings>().NamingConventionsSettings.MethodParametersNamingOption.Value;
            }

            return new List<NamingPolicy> { NamingPolicy.DefaultNamingPolicy };
        }

        /// <summary>
        /// Parameters of anonymous methods have a dedicated option, so they can be named
        /// differently from ordinary method parameters.
        /// </summary>
        public static List<NamingPolicy> GetAnonymousMethodParametersNamingPolicies(IUserSettingsObjectProvider sharedSettingsReadAccess, string language)
        {
            switch (language)
            {
                case "C#":
                    return sharedSettingsReadAccess.Get<CSharpCodeStyleSettings>().NamingConventionsSettings.AnonymousMethodParametersNamingOption.Value;
                case "VB.NET":
                    return sharedSettingsReadAccess.Get<VBCodeStyleSettings>().NamingConventionsSettings.AnonymousMethodParametersNamingOption.Value;
            }

            return new List<NamingPolicy> { NamingPolicy.DefaultNamingPolicy };
        }

        /// <summary>
        /// Local variables are read from VariablesNamingOption; constant locals are handled
        /// separately by the next getter.
        /// </summary>
        public static List<NamingPolicy> GetVariablesNamingPolicies(IUserSettingsObjectProvider sharedSettingsReadAccess, string language)
        {
            switch (language)
            {
                case "C#":
                    return sharedSettingsReadAccess.Get<CSharpCodeStyleSettings>().NamingConventionsSettings.VariablesNamingOption.Value;
                case "VB.NET":
                    return sharedSettingsReadAccess.Get<VBCodeStyleSettings>().NamingConventionsSettings.VariablesNamingOption.Value;
            }

            return new List<NamingPolicy> { NamingPolicy.DefaultNamingPolicy };
        }

        /// <summary>
        /// Constant local variables have their own option, distinct from both
        /// ConstantFieldsNamingOption and VariablesNamingOption.
        /// </summary>
        public static List<NamingPolicy> GetConstantVariablesNamingPolicies(IUserSettingsObjectProvider sharedSettingsReadAccess, string language)
        {
            switch (language)
            {
                case "C#":
                    return sharedSettingsReadAccess.Get<CSharpCodeStyleSettings>().NamingConventionsSettings.ConstantVariablesNamingOption.Value;
                case "VB.NET":
                    return sharedSettingsReadAccess.Get<VBCodeStyleSettings>().NamingConventionsSettings.ConstantVariablesNamingOption.Value;
            }

            return new List<NamingPolicy> { NamingPolicy.DefaultNamingPolicy };
        }

        /// <summary>
        /// Returns the acronym sequence held by the chosen language's settings.
        /// </summary>
        public static IEnumerable<string> AllowedAcronyms(IUserSettingsObjectProvider sharedSettingsReadAccess, string language)
        {
            switch (language)
            {
                case "C#":
                    return sharedSettingsReadAccess.Get<CSharpCodeStyleSettings>().NamingConventionsSettings.AllowedAcronyms.Acronyms;
                case "VB.NET":
                    return sharedSettingsReadAccess.Get<VBCodeStyleSettings>().NamingConventionsSettings.AllowedAcronyms.Acronyms;
            }

            // An empty sequence rather than null, so callers can enumerate the result for any
            // language string without a null check.
            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// Overload without a language: collects the C# acronyms, then the VB acronyms, into one
        /// new list. List.AddRange enumerates each source as it is added, so the result is a
        /// snapshot taken at call time. Acronyms present in both languages appear twice, because a
        /// List keeps duplicates.
        /// </summary>
        public static IEnumerable<string> AllowedAcronyms(IUserSettingsObjectProvider sharedSettingsReadAccess)
        {
            var acronyms = new List<string>();

            acronyms.AddRange(sharedSettingsReadAccess.Get<CSharpCodeStyleSettings>().NamingConventionsSettings.AllowedAcronyms.Acronyms);
            acronyms.AddRange(sharedSettingsReadAccess.Get<VBCodeStyleSettings>().NamingConventionsSettings.AllowedAcronyms.Acronyms);

            return acronyms;
        }
    }
}
