using System.Runtime.Serialization;

namespace Telerik.JustCode.Settings
{
    /// <summary>
    /// Base of the application state objects.
    /// </summary>
    [DataContract(Namespace = "")]
    public abstract class ApplicationStateObject : IApplicationStateObject
    {
        /// <summary>
        /// Gets or sets whether the state has been set; false in a default state object.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool Exists { get; set; }
    }
}
