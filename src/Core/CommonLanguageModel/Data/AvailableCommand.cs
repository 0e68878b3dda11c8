using System.Runtime.Serialization;

namespace Telerik.JustCode.CommonLanguageModel.Data
{
    /// <summary>
    /// An engine command that can execute on the selection the engine was asked about.
    /// </summary>
    [DataContract]
    public class AvailableCommand
    {
        public AvailableCommand(string commandIdentifier, string text)
        {
            this.CommandIdentifier = commandIdentifier;
            this.Text = text;
        }

        [DataMember]
        public string CommandIdentifier { get; private set; }

        [DataMember]
        public string Text { get; private set; }
    }
}
