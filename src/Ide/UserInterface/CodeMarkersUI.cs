/*
 * Turns each batch of code markers from the engine into underlinings for one file. The batch's
 * appearance name picks an underlining group; the group is created on first use and reused after.
 * The markers that survive the ignore filter become underlinings, which are set on that file and
 * group in one call. Each underlining's class and kind follow from the marker's appearance.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Telerik.JustCode.Common;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.UserInterface
{
    /// <summary>
    /// Receives the engine's code markers and keeps them in the editor's underlinings: one underlining group
    /// per appearance, whose underlinings in a file each data replaces. Complexity and colour hint markers
    /// become the underlinings that carry their appearance data; errors and warnings that the user ignores
    /// are left out.
    /// </summary>
    [Export(typeof(IUIModule))]
    [PartMetadata("JustCodeCreationTimeMetadata", JustCodeCreationTime.AfterUserSettings)]
    public class CodeMarkersUI : IUIModule, IEngineDataHandler<CodeMarkersData>
    {
        /// <summary>
        /// Keyed by appearance name; entries are added on first data and never removed.
        /// </summary>
        private readonly Dictionary<string, UnderliningGroup> groups = new Dictionary<string, UnderliningGroup>();

        [Import]
        public IUnderliningsManager UnderliningsManager { get; set; }

        [Import]
        public ICodeMarkerService CodeMarkerService { get; set; }

        public void Initialize()
        {
        }

        public void HandleData(CodeMarkersData data, System.Action<IContinuableEngineData> continueInEngine)
        {
            UnderliningGroup group;
            if (!this.groups.TryGetValue(data.Appearance.Name, out group))
            {
                group = this.UnderliningsManager.AddUnderliningGroup();
                this.groups.Add(data.Appearance.Name, group);
            }

            // Markers that are not errors or warnings are always kept; errors and warnings are
            // kept unless the marker service reports them as ignored.
            var shown = data.Markers.Where(marker => !marker.Appearance.IsErrorOrWarning() || !this.CodeMarkerService.IsIgnoredMarker(marker));
            this.UnderliningsManager.SetUnderlininigs(data.FilePath, group, shown.Select(CreateUnderlining).ToArray());
        }

        private static EditorUnderlining CreateUnderlining(CodeMarker marker)
        {
            // Complexity and colour hint markers get their own underlining types; every other
            // marker gets a plain underlining with its description and span.
            if (marker.Appearance.Equals(CodeMarkerAppearance.CyclomaticComplexity))
            {
                return new CyclomaticComplexityUnderlining(marker);
            }

            if (marker.Appearance.Equals(CodeMarkerAppearance.ColorHint))
            {
                return new ColorHintUnderlining(marker);
            }

            return new EditorUnderlining(marker, marker.Description, marker.CodeSpan, KindOf(marker.Appearance));
        }

        /// <summary>
        /// Maps the five listed appearances to their kinds; any other appearance gets None.
        /// </summary>
        private static EditorUnderliningKind KindOf(CodeMarkerAppearance appearance)
        {
            if (appearance.Equals(CodeMarkerAppearance.DeadCodeError))
            {
                return EditorUnderliningKind.DeadCodeError;
            }

            if (appearance.Equals(CodeMarkerAppearance.DeadCodeWarning))
            {
                return EditorUnderliningKind.DeadCodeWarning;
            }

            if (appearance.Equals(CodeMarkerAppearance.UpArrow))
            {
                return EditorUnderliningKind.UpArrow;
            }

            if (appearance.Equals(CodeMarkerAppearance.DownArrow))
            {
                return EditorUnderliningKind.DownArrow;
            }

            return appearance.Equals(CodeMarkerAppearance.OutliningRegion) ? EditorUnderliningKind.OutliningRegion : EditorUnderliningKind.None;
        }
    }
}
