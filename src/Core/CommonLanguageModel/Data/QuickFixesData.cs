using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Telerik.JustCode.CommonLanguageModel.Data
{
    /// <summary>
    /// The code markers on a selection and the fixes offered for them (the text of each fix with its
    /// marker), for the IDE's quick-fix menu. The IDE answers with the fix the user chose, and the
    /// engine applies it.
    /// </summary>
    [DataContract]
    public class QuickFixesData : ContinuableEngineDataBase
    {
        /// <summary>
        /// The answer may come after the command that sent the data has ended (when the user picks a fix).
        /// </summary>
        public QuickFixesData(FilePath filePath, CodeSpan selection, List<CodeMarker> markers, List<KeyValuePair<string, CodeMarker>> fixes)
            : base(false, true)
        {
            this.FilePath = filePath;
            this.Selection = selection;
            this.Markers = markers;
            this.Fixes = fixes;
            this.ChosenFix = -1;
        }

        [DataMember]
        public FilePath FilePath { get; private set; }

        [DataMember]
        public CodeSpan Selection { get; private set; }

        [DataMember]
        public List<CodeMarker> Markers { get; private set; }

        [DataMember]
        public List<KeyValuePair<string, CodeMarker>> Fixes { get; private set; }

        /// <summary>
        /// The index in Fixes of the fix the user chose; -1 for none.
        /// </summary>
        [DataMember]
        public int ChosenFix { get; set; }
    }
}
