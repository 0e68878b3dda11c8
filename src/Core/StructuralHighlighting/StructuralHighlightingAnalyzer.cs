/*
 * Collects the multi-line, non-synthetic block nodes of each analyzed file's syntax tree and sends
 * them to the user interface as structural highlighting data when analysis of an open file
 * completes. AnalysisStarted must run before Analyze(SyntaxTree), which appends to the list that
 * AnalysisStarted creates. AnalysisCompleted hands that list over. The remaining module members do
 * nothing.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Collections;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data;

namespace Telerik.JustCode.StructuralHighlighting
{
    /// <summary>
    /// Sends the structural lines of an open file's code: each block (a body in braces) that spans
    /// more lines than one, from its opening to its closing brace; a block inside another gives a
    /// line inside the other's.
    /// </summary>
    [Export(typeof(IEngineModule))]
    public class StructuralHighlightingAnalyzer : IAnalyzerModule
    {
        /// <summary>
        /// AnalysisStarted makes a new list rather than clearing this one, so a list already sent
        /// is not emptied by the next file.
        /// </summary>
        private List<StructuralHighlightingCodeSpan> spans;

        [Import]
        public Model Model { get; set; }

        public void Update(SetOfInt invalidSourceIDs, SetOfInt modifiedSourceIDs, bool entitiesChanged)
        {
        }

        public void AnalysisStarted(FileEntry file)
        {
            this.spans = new List<StructuralHighlightingCodeSpan>();
        }

        public void Analyze(FileEntry file)
        {
        }

        public void Analyze(SyntaxTree ast)
        {
            if (ast.GetFile().AnalyzeAsOpenFile && ast.GetLanguage().GetTypeSystem() != null)
            {
                foreach (var node in ast)
                {
                    var span = ast.GetCodeSpan(node);
                    if (ast.IsBlockNode(node) && !ast.IsSyntheticNode(node) && span.IsMultiLine)
                    {
                        this.spans.Add(new StructuralHighlightingCodeSpan { CodeSpan = span, HighlightingKind = StructuralHighlightingKind.EmbeddedStatements, HighlightingType = StructuralHighlightingType.FirstLineOfKind });
                    }
                }
            }
        }

        public void AnalysisCompleted(FileEntry file)
        {
            if (file.AnalyzeAsOpenFile)
            {
                this.Model.userinterface.SendUserData(new StructuralHighlightingData(file.GetFilePath(), this.spans));
            }
        }

        public void AnalysisCompleted()
        {
        }

        public void Load(EngineDataStream stream)
        {
        }

        public void Store(EngineDataStream stream)
        {
        }
    }
}
