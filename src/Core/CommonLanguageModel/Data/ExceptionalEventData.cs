using System.Runtime.Serialization;

namespace Telerik.JustCode.CommonLanguageModel.Data
{
    /// <summary>
    /// The engine's answers to a shutdown request: first that it received the request, then that it
    /// stored its data and stopped.
    /// </summary>
    [DataContract]
    public class ExceptionalEventData : IEngineData
    {
        public enum ExceptionalEventKind
        {
            ShutdownAcknowledge,
            ShutdownComplete,
        }

        public ExceptionalEventData(ExceptionalEventKind eventKind)
        {
            this.EventKind = eventKind;
        }

        [DataMember]
        public ExceptionalEventKind EventKind { get; private set; }
    }
}
