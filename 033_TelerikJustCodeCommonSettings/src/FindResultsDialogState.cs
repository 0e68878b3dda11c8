/*
 * Serializable state of the find-results dialog, holding the chosen grouping and filter names; the
 * constructor starts both as empty strings rather than null.
 */
#region Using Directives

using System.Runtime.Serialization;

#endregion

namespace Telerik.JustCode.CommonSettings
{
    [DataContract(Namespace = "")]
    public class FindResultsDialogState
    {
        [DataMember]
        public string GroupDescriptorName { get; set; }

        [DataMember]
        public string FilterName { get; set; }

        public FindResultsDialogState()
        {
            this.GroupDescriptorName = string.Empty;
            this.FilterName = string.Empty;
        }
    }
}
