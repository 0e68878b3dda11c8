/*
 * Serializable state of the to-do navigator dialog: grouping and filter names that start empty,
 * plus a map from pattern to a nullable checked flag.
 */
#region Using Directives

using System.Collections.Generic;
using System.Runtime.Serialization;

#endregion

namespace Telerik.JustCode.CommonSettings
{
    [DataContract(Namespace = "")]
    public class ToDoNavigatorDialogState
    {
        private Dictionary<string, bool?> patternsToChecked;

        [DataMember]
        public string GroupDescriptorName { get; set; }

        [DataMember]
        public string FilterName { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public Dictionary<string, bool?> PatternsToChecked
        {
            get
            {
                // Created on first read, so the getter never returns null even if the field was
                // never set or was set to null.
                if (this.patternsToChecked == null)
                {
                    this.patternsToChecked = new Dictionary<string, bool?>();
                }

                return this.patternsToChecked;
            }
            set { this.patternsToChecked = value; }
        }

        public ToDoNavigatorDialogState()
        {
            this.GroupDescriptorName = string.Empty;
            this.FilterName = string.Empty;
        }
    }
}
