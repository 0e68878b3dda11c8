using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The underlining of a colour hint code marker; its appearance data is the colour's hash string.
    /// </summary>
    public class ColorHintUnderlining : EditorUnderlining
    {
        public ColorHintUnderlining(CodeMarker marker)
            : base(marker, marker.Description, marker.CodeSpan, EditorUnderliningKind.ColorHint)
        {
            this.AppearanceData = marker.AppearanceData;
        }

        public string AppearanceData { get; private set; }
    }
}
