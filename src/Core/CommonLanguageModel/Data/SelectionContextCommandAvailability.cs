using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Telerik.JustCode.CommonLanguageModel.Data
{
    /// <summary>
    /// What the engine tells the IDE about the editor selection it was asked about: the selection, the
    /// name of the language of its file, the engine commands that can execute there, whether one of them
    /// asks for the visual aid tag, and where the visual aid stands (the caret).
    /// </summary>
    [DataContract]
    public class SelectionContextCommandAvailability : IEngineData
    {
        public SelectionContextCommandAvailability(SelectionContext selectionContext, string languageName)
        {
            this.SelectionContext = selectionContext;
            this.LanguageName = languageName;
            this.AvailableCommands = new List<AvailableCommand>();
        }

        [DataMember]
        public SelectionContext SelectionContext { get; private set; }

        [DataMember]
        public string LanguageName { get; private set; }

        [DataMember]
        public List<AvailableCommand> AvailableCommands { get; set; }

        [DataMember]
        public bool ShouldShowVisualAidTag { get; set; }

        [DataMember]
        public Location VisualAidLocation { get; set; }
    }
}
