using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Telerik.JustCode.CommonLanguageModel.Data.Modifications
{
    /// <summary>
    /// The changes of a command, with the warnings to show, sent to the IDE to apply. Sent empty
    /// when a command begins, Cancelable tells whether the user may cancel it.
    /// </summary>
    [DataContract]
    public class ModificationsData : IEngineData
    {
        public ModificationsData()
            : this(new List<IModification>(), new List<string>())
        {
        }

        public ModificationsData(List<IModification> modifications, List<string> warnings)
        {
            this.Modifications = modifications;
            this.Warnings = warnings;
        }

        [DataMember]
        public List<IModification> Modifications { get; private set; }

        [DataMember]
        public List<string> Warnings { get; private set; }

        [DataMember]
        public bool Cancelable { get; set; }
    }
}
