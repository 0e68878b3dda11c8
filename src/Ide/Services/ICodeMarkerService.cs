using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The code markers' groups, how markers show, and the problems the user ignores.
    /// </summary>
    public interface ICodeMarkerService
    {
        /// <summary>
        /// The group the marker belongs to, or null when no module defines it.
        /// </summary>
        CodeMarkerGroup GetGroupForMarker(CodeMarker marker);

        /// <summary>
        /// Whether the marker shows as an error (else as a warning), as the settings say for its group.
        /// </summary>
        bool ShowAsError(CodeMarker marker);

        bool IsIgnoredMarker(CodeMarker marker);

        void Ignore(IEnumerable<CodeMarker> markers);

        void IgnoreAllErrorsInFile(FilePath filePath);

        void IgnoreAllWarningsInFile(FilePath filePath);

        void UnignoreAllProblemsInFile(FilePath filePath);

        /// <summary>
        /// Whether the file is excluded from the analysis by the code analysis settings' file filters.
        /// </summary>
        bool IsFileIgnored(string filePath);

        /// <summary>
        /// Whether the project is excluded from the analysis by the code analysis settings' project filters.
        /// </summary>
        bool IsProjectIgnored(string project);
    }
}
