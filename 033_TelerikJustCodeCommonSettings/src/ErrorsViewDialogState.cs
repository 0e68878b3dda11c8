using System.Runtime.Serialization;

namespace Telerik.JustCode.CommonSettings
{
    /// <summary>
    /// Represents the state of the ErrorsView dialog.
    /// </summary>
    [DataContract(Namespace = "")]
    public class ErrorsViewDialogState
    {
        public ErrorsViewDialogState()
        {
            this.AreErrorsVisible = true;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the warnings are visible.
        /// </summary>
        [DataMember]
        public bool AreWarningsVisible { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the errors are visible.
        /// </summary>
        [DataMember]
        public bool AreErrorsVisible { get; set; }
    }
}
