using System.Runtime.Serialization;

namespace Telerik.JustCode.CommonLanguageModel.Data
{
    /// <summary>
    /// What the engine tells the IDE about the editor selection it was asked about: the selection and the
    /// name of the language of its file.
    /// </summary>
    [DataContract]
    public class SelectionContextCommandAvailability : IEngineData
    {
        public SelectionContextCommandAvailability(SelectionContext selectionContext, string languageName)
        {
            this.SelectionContext = selectionContext;
            this.LanguageName = languageName;
        }

        [DataMember]
        public SelectionContext SelectionContext { get; private set; }

        [DataMember]
        public string LanguageName { get; private set; }
    }
}
