using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The underlining of a member's cyclomatic complexity code marker; its appearance data is the number.
    /// </summary>
    public class CyclomaticComplexityUnderlining : EditorUnderlining
    {
        public CyclomaticComplexityUnderlining(CodeMarker marker)
            : base(marker, marker.Description, marker.CodeSpan, EditorUnderliningKind.CyclomaticComplexity)
        {
            this.AppearanceData = marker.AppearanceData;
        }

        public string AppearanceData { get; private set; }
    }
}
