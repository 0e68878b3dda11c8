using System.Linq;
using Telerik.JustCode.CodeStyleSettings;
using Telerik.JustCode.LanguageFrontend.CSharp;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CommonLanguageModel.Extensions
{
    /// <summary>
    /// Copies of constructs, and the naming policies that name them.
    /// </summary>
    public static class ConstructExtensions
    {
        /// <summary>
        /// A new construct with the construct's code; null for a construct that does not exist.
        /// </summary>
        public static T TextualCopy<T>(this T construct) where T : IConstruct
        {
            return construct.Exists ? (T)(object)((CSConstruct)(object)construct).CopyWithText(construct.Text) : default(T);
        }

        public static NamingPolicy PrimaryNamingPolicy(this IConstruct construct, IUserSettingsObjectProvider settings)
        {
            return construct.Is<IParameter>() ? construct.Language.PrimaryNamingPolicyFor<IParameter>(settings) : construct.Language.PrimaryNamingPolicyFor<IVariableDeclaration>(settings);
        }

        /// <summary>
        /// The primary naming policy of the language for parameters, or for local variables.
        /// </summary>
        public static NamingPolicy PrimaryNamingPolicyFor<T>(this IConstructLanguage language, IUserSettingsObjectProvider settings) where T : IConstruct
        {
            var policies = typeof(T) == typeof(IParameter)
                ? CrossLanguageCodeStyleAccess.GetMethodParametersNamingPolicies(settings, language.Name)
                : CrossLanguageCodeStyleAccess.GetVariablesNamingPolicies(settings, language.Name);
            return policies.FirstOrDefault(p => p.IsPrimary) ?? policies.FirstOrDefault() ?? NamingPolicy.DefaultNamingPolicy;
        }
    }
}
