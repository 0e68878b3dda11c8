using Telerik.JustCode.CommonLanguageModel.Collections;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data;

namespace Telerik.JustCode.CommonLanguageModel.Abstraction
{
    /// <summary>
    /// An engine module that the engine runs over the files that changed, and whose results it
    /// stores and loads with the solution's data.
    /// </summary>
    public interface IAnalyzerModule : IEngineModule
    {
        /// <summary>
        /// Called before an analysis pass with the source ids of the files that went away and of the
        /// files that changed.
        /// </summary>
        void Update(SetOfInt invalidSourceIDs, SetOfInt modifiedSourceIDs, bool entitiesChanged);

        void AnalysisStarted(FileEntry file);

        /// <summary>
        /// Called with the file being analyzed, before its syntax trees.
        /// </summary>
        void Analyze(FileEntry file);

        /// <summary>
        /// Called with each syntax tree of the file being analyzed.
        /// </summary>
        void Analyze(SyntaxTree ast);

        void AnalysisCompleted(FileEntry file);

        /// <summary>
        /// Called when an analysis pass over the changed files is over.
        /// </summary>
        void AnalysisCompleted();

        void Load(EngineDataStream stream);

        void Store(EngineDataStream stream);
    }
}
