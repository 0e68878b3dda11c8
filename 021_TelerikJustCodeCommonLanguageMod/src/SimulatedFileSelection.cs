/*
 * A serializable selection kind that supplies file text and its language name directly, with no
 * file path.
 */
using System.Runtime.Serialization;

namespace Telerik.JustCode.CommonLanguageModel
{
    [DataContract]
    public struct SimulatedFileSelection : ISelection
    {
        [DataMember]
        public string FileContent;

        [DataMember]
        public string FileLanguageName;

        public SimulatedFileSelection(string fileContent, string fileLanguageName)
        {
            FileContent = fileContent;
            FileLanguageName = fileLanguageName;
        }
    }
}
