using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Telerik.JustCode.CommonLanguageModel.Data
{
    /// <summary>
    /// The quick fixes that the engine offers for a selection of a file: each fix's text with the
    /// marker it fixes, and the markers at the selection. The user interface answers with the same
    /// data, the chosen fix's index set, to have the engine apply that fix. The user chooses a fix after
    /// the command that found the fixes has ended; a copy across the analysis server is the same data.
    /// </summary>
    [DataContract]
    public class QuickFixesData : ContinuableEngineDataBase
    {
        public QuickFixesData(FilePath filePath, CodeSpan selection, List<KeyValuePair<string, CodeMarker>> fixes, List<CodeMarker> markers)
            : base(false, true)
        {
            this.FilePath = filePath;
            this.Selection = selection;
            this.Fixes = fixes;
            this.Markers = markers;
            this.SelectedFix = -1;
        }

        [DataMember]
        public FilePath FilePath { get; private set; }

        [DataMember]
        public CodeSpan Selection { get; private set; }

        [DataMember]
        public List<KeyValuePair<string, CodeMarker>> Fixes { get; private set; }

        [DataMember]
        public List<CodeMarker> Markers { get; private set; }

        /// <summary>
        /// The index in Fixes of the fix to apply; -1 until the user chooses one.
        /// </summary>
        [DataMember]
        public int SelectedFix { get; set; }
    }
}
