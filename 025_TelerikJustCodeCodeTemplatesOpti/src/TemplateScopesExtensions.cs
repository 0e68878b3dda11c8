using System.Collections.Generic;
using System.Text;

namespace Telerik.JustCode.CodeTemplates.Options
{
    /// <summary>
    /// Adds extension methods to the <see cref="TemplateScopes"/> enum.
    /// </summary>
    public static class TemplateScopesExtensions
    {
        /// <summary>
        /// Gets a dictionary of the checked members with their corresponding descriptions.
        /// </summary>
        /// <param name="scopes">The value of this enum.</param>
        /// <returns>The descriptions of all checked members.</returns>
        public static IDictionary<TemplateScopes, string> GetDescriptions(this TemplateScopes scopes)
        {
            if (scopes == default(TemplateScopes))
            {
                return null;
            }

            Dictionary<TemplateScopes, string> dictionary = new Dictionary<TemplateScopes, string>();

            if (scopes.HasFlag(TemplateScopes.CompilationUnit))
            {
                dictionary[TemplateScopes.CompilationUnit] = "At file/namespace level";
            }

            if (scopes.HasFlag(TemplateScopes.Type))
            {
                dictionary[TemplateScopes.Type] = "At type level";
            }

            if (scopes.HasFlag(TemplateScopes.TypeMember))
            {
                dictionary[TemplateScopes.TypeMember] = "Inside type member body";
            }

            if (scopes.HasFlag(TemplateScopes.JSFunction))
            {
                dictionary[TemplateScopes.JSFunction] = "Inside function body";
            }

            if (scopes.HasFlag(TemplateScopes.JSObjectInitializer))
            {
                dictionary[TemplateScopes.JSObjectInitializer] = "Inside object initializer";
            }

            if (scopes.HasFlag(TemplateScopes.HtmlElementContent))
            {
                dictionary[TemplateScopes.HtmlElementContent] = "Inside element content";
            }

            if (scopes.HasFlag(TemplateScopes.HtmlTag))
            {
                dictionary[TemplateScopes.HtmlTag] = "Inside tag";
            }

            if (scopes.HasFlag(TemplateScopes.Rule))
            {
                dictionary[TemplateScopes.Rule] = "Inside rule";
            }

            return dictionary;
        }

        /// <summary>
        /// Gets the possible scopes for the specified language.
        /// </summary>
        /// <param name="language">The language.</param>
        /// <returns>The possible scopes for the specified language. It does not guarantee the language is valid.</returns>
        public static TemplateScopes ScopesPerLanguage(string language)
        {
            TemplateScopes result = TemplateScopes.None;

            switch (language)
            {
                case "C#":
                case "VB.NET":
                    result = TemplateScopes.CompilationUnit | TemplateScopes.Type | TemplateScopes.TypeMember;
                    break;
                case "JavaScript":
                    result = TemplateScopes.CompilationUnit | TemplateScopes.JSFunction | TemplateScopes.JSObjectInitializer;
                    break;
                case "HTML":
                    result = TemplateScopes.CompilationUnit | TemplateScopes.HtmlElementContent | TemplateScopes.HtmlTag;
                    break;
                case "CSS":
                case "LESS":
                    result = TemplateScopes.CompilationUnit | TemplateScopes.Rule;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Gets a concatenated string of the descriptions of the checked scopes.
        /// </summary>
        /// <param name="scopes">The scopes.</param>
        /// <param name="separator">The separator.</param>
        /// <param name="language">The language.</param>
        /// <returns>A concatenated string of the descriptions of the checked scopes.</returns>
        public static string GetDescriptionsAsString(this TemplateScopes scopes, string separator, string language)
        {
            if (!string.IsNullOrEmpty(language) && scopes == ScopesPerLanguage(language))
            {
                return "Everywhere";
            }

            IDictionary<TemplateScopes, string> dictionary = scopes.GetDescriptions();
            if (dictionary == null)
            {
                return string.Empty;
            }

            StringBuilder result = new StringBuilder();
            foreach (var description in dictionary.Values)
            {
                if (result.Length != 0)
                {
                    result.Append(separator);
                }

                result.Append(description);
            }

            return result.ToString();
        }
    }
}
