using System.Collections.Generic;
using System.Linq;

namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// Names that follow a naming policy: its rule (through the engine's naming rule of that
    /// identifier), its prefix and its suffix, and made unique by a number at the end.
    /// </summary>
    public static class NamingPolicyExtensions
    {
        public static string ChangeNameAccordingToPolicy(this NamingPolicy policy, string name, SolutionModel solutionModel)
        {
            string prefix = policy.Prefix ?? string.Empty;
            string suffix = policy.Suffix ?? string.Empty;
            var rule = solutionModel == null ? null : solutionModel.NamingRule(policy.RuleIdentifier);
            if (rule != null)
            {
                return rule.Verify(name, prefix, suffix).CorrectName;
            }

            return (name.StartsWith(prefix) ? string.Empty : prefix) + name + (name.EndsWith(suffix) ? string.Empty : suffix);
        }

        /// <summary>
        /// The name for a method extracted in the file: NewMethod after the policy, unique among the
        /// names of the file's members.
        /// </summary>
        public static IEnumerable<string> SuggestNamesForExtractedMethod(this NamingPolicy policy, IConstructLanguage language, FileModel fileModel)
        {
            var taken = fileModel.All<IMemberDeclaration>().Select(m => m.Identifier.Name);
            yield return policy.MakeNameUnique(language, policy.ChangeNameAccordingToPolicy("NewMethod", fileModel.SolutionModel), taken);
        }

        /// <summary>
        /// The name, unique among the variables and parameters in scope at the construct.
        /// </summary>
        public static string MakeVariableNameUniqueInScope(this NamingPolicy policy, IConstruct scope, string name)
        {
            var taken = scope.AllVariablesInScope().Select(v => v.Identifier.Name).Concat(scope.AllParametersInScope().Select(p => p.Identifier.Name));
            return policy.MakeNameUnique(scope.Language, policy.ChangeNameAccordingToPolicy(name, scope.SolutionModel), taken);
        }

        /// <summary>
        /// The name, or the name with the smallest number after it that none of the taken names is.
        /// </summary>
        public static string MakeNameUnique(this NamingPolicy policy, IConstructLanguage language, string name, IEnumerable<string> takenNames)
        {
            var taken = takenNames.ToList();
            string unique = name;
            for (int i = 1; taken.Any(t => language.AreNamesEqual(t, unique)); i++)
            {
                unique = name + i;
            }

            return unique;
        }
    }
}
