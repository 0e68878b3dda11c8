using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Services;
using Telerik.JustCode.UserInterface.Goto;

namespace Telerik.JustCode.UserInterface.Errors
{
    /// <summary>
    /// The product's error list: the solution's problems as the list is shown, by file and line. They
    /// are the code markers that the editor underlines as errors or warnings and that the code marker
    /// service does not ignore; the "problemGroup" filter keeps those of one marker group. Going to a
    /// problem selects its span in its file through the go-to manager.
    /// </summary>
    public class ErrorListViewModel
    {
        public const string ProblemGroupFilter = "problemGroup";

        private readonly IGotoManager gotoManager;

        public ErrorListViewModel(IUnderliningsManager underliningsManager, ICodeMarkerService codeMarkerService, IGotoManager gotoManager, string filterName, string filterValue)
        {
            this.gotoManager = gotoManager;
            this.Problems = underliningsManager.GetFilePaths()
                .SelectMany(file => underliningsManager.GetUnderlinings(file, null))
                .Select(underlining => underlining.Obj).OfType<CodeMarker>()
                .Where(marker => marker.Appearance.IsErrorOrWarning() && !codeMarkerService.IsIgnoredMarker(marker))
                .Where(marker => filterName != ProblemGroupFilter || marker.GroupID == filterValue)
                .OrderBy(marker => marker.FilePath.Path).ThenBy(marker => marker.CodeSpan.StartLine)
                .ToList();
        }

        public IList<CodeMarker> Problems { get; private set; }

        public void GoTo(CodeMarker problem)
        {
            this.gotoManager.Goto(problem.FilePath, problem.CodeSpan);
        }
    }
}
