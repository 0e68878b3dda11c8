using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Telerik.JustCode.CommonLanguageModel.Data
{
    /// <summary>
    /// The code markers of one kind (appearance) in a file, all of them each time: the IDE replaces the
    /// file's markers of that kind with these.
    /// </summary>
    [DataContract]
    public class CodeMarkersData : IEngineData
    {
        public CodeMarkersData(FilePath filePath, CodeMarkerAppearance appearance, List<CodeMarker> markers)
        {
            this.FilePath = filePath;
            this.Appearance = appearance;
            this.Markers = markers;
        }

        [DataMember]
        public FilePath FilePath { get; private set; }

        [DataMember]
        public CodeMarkerAppearance Appearance { get; private set; }

        [DataMember]
        public List<CodeMarker> Markers { get; private set; }
    }
}
