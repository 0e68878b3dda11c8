using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.LanguageFrontend.Less
{
    /// <summary>
    /// The LESS language as a language of the code model: a style sheet language whose names are not case
    /// sensitive. The LESS frontend has no code analysis, renderer, signatures, type system or configuration
    /// analysis, so those answer null and there are no matches analyzers.
    /// </summary>
    public class LessLanguage : ILanguage
    {
        public LessLanguage(object model, object codeMarkerGroupDefinition)
        {
            this.CodeMarkerGroupDefinition = codeMarkerGroupDefinition as ICodeMarkerGroupDefinition;
        }

        private ICodeMarkerGroupDefinition CodeMarkerGroupDefinition { get; set; }

        public string GetNameString()
        {
            return LanguageNames.Less;
        }

        public LanguageFamily GetFamily()
        {
            return LanguageFamily.StyleSheet;
        }

        public bool IsCaseSensitive()
        {
            return false;
        }

        public ICodeMarkerGroupDefinition GetCodeMarkerGroupDefinition()
        {
            return this.CodeMarkerGroupDefinition;
        }

        public ICodeAnalysisUtility GetCodeAnalysisUtility()
        {
            return null;
        }

        public ICodeAnalyzer GetCodeAnalyzer()
        {
            return null;
        }

        public ICodeRenderer GetRenderer()
        {
            return null;
        }

        public ISignatureAnalyzer GetSignatureAnalyzer()
        {
            return null;
        }

        public ITypeSystem GetTypeSystem()
        {
            return null;
        }

        public IConfigAnalyzer GetConfigAnalyzer()
        {
            return null;
        }

        public IEnumerable<IMatchesAnalyzer> GetMatchesAnalyzers()
        {
            return Enumerable.Empty<IMatchesAnalyzer>();
        }

        /// <summary>
        /// Frees what the language keeps for speed; it keeps nothing.
        /// </summary>
        public void Shrink()
        {
        }
    }
}
