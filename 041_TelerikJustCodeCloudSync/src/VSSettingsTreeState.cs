/*
 * Application state object that maps string keys to enabled flags; it is exported through MEF as
 * IApplicationStateObject and serialized as a data contract.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.Composition;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CloudSync
{
    [Export(typeof(IApplicationStateObject))]
    [DataContract(Namespace = "")]
    public class VSSettingsTreeState : ApplicationStateObject
    {
        [IgnoreDataMember]
        private Dictionary<string, bool> settingsToEnabled;

        [DataMember(EmitDefaultValue = true)]
        public Dictionary<string, bool> SettingsToEnabled 
        {
            // Created lazily so the getter never returns null, even when deserialization leaves
            // the field unset or the setter stores null.
            get
            {
                if (this.settingsToEnabled == null)
                {
                    this.settingsToEnabled = new Dictionary<string, bool>();
                }

                return this.settingsToEnabled;
            }
            set
            {
                this.settingsToEnabled = value;
            }
        }
    }
}
