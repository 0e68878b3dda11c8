using System.Runtime.Serialization;

namespace Telerik.JustCode.CommonSettings
{
    /// <summary>
    /// Represents the state of the UnitTestResults dialog.
    /// </summary>
    [DataContract(Namespace = "")]
    public class TestResultsDialogState
    {
        public TestResultsDialogState()
        {
            this.GroupDescriptorName = string.Empty;
            this.FilterName = string.Empty;
        }

        /// <summary>
        /// Gets or sets the name of the used group descriptor in grid
        /// </summary>
        [DataMember]
        public string GroupDescriptorName { get; set; }

        /// <summary>
        /// Gets or sets the name of the used filter in grid
        /// </summary>
        [DataMember]
        public string FilterName { get; set; }
    }
}
