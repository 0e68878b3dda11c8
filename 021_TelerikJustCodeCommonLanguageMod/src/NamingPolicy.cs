/*
 * Holds one naming requirement for identifiers: a required prefix and suffix, a rule identifier,
 * and flags for primary and enabled. A shared default instance is created on first access and
 * marked internally, so Exists reports false for it even though it is enabled. Equality is ordinal
 * on the three strings plus the flags, and the hash code is built from the same data, so policies
 * can be compared and kept in sets.
 */
using System.Runtime.Serialization;
using Telerik.JustCode.Utils;

namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// Represents a Visual C#, VB.NET or JavaScript naming policy
    /// </summary>
    [DataContract]
    public class NamingPolicy : System.IEquatable<NamingPolicy>
    {
        #region Fields

        /// <summary>
        /// Created lazily by DefaultNamingPolicy and then reused for every later call.
        /// </summary>
        private static NamingPolicy defaultNamingPolicy;
        /// <summary>
        /// Set only on the shared default instance. It is not a data member, so a deserialized
        /// policy has it false.
        /// </summary>
        private bool isDefault;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructs an empty naming policy
        /// </summary>
        public NamingPolicy()
            : this(string.Empty, string.Empty, string.Empty, false)
        {
        }

        /// <summary>
        /// Constructs a naming policy with the specified <paramref name="ruleIdentifier"></paramref>
        /// </summary>
        public NamingPolicy(string ruleIdentifier)
            : this(string.Empty, string.Empty, ruleIdentifier, false)
        { }

        /// <summary>
        /// Constructs a naming policy with the specified <paramref name="prefix"/> and <paramref name="sufix"/>.
        /// </summary>
        /// <param name="prefix">The prefix.</param>
        /// <param name="sufix">The sufix.</param>
        /// <param name="ruleIdentifier">The rule identifier.</param>
        /// <param name="isPrimary">if set to <c>true</c> [is primary].</param>
        public NamingPolicy(string prefix, string sufix, string ruleIdentifier, bool isPrimary)
        {
            this.Prefix = prefix;
            this.Suffix = sufix;
            this.RuleIdentifier = ruleIdentifier;
            // IsPrimary has no DataMember attribute, so it is not part of the serialized contract
            // and reads false after deserialization.
            this.IsPrimary = isPrimary;
            // Every constructor ends here, so a new policy starts enabled, including the empty one
            // made by the parameterless constructor.
            this.IsEnabled = true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a prefix that is required for the field's name.
        /// </summary>
        [DataMember]
        public string Prefix { get; set; }

        /// <summary>
        /// Gets a suffix that is required for the field's name.
        /// </summary>
        [DataMember]
        public string Suffix { get; set; }

        /// <summary>
        /// If that name rule matches the code element the <see cref="Prefix"/>/<see cref="Suffix"/> for it won't be required
        /// </summary>
        [DataMember]
        public string RuleIdentifier { get; set; }

        /// <summary>
        /// Indicates if this is the main (primary) policy.
        /// </summary>
        public bool IsPrimary { get; set; }

        /// <summary>
        /// Gets or sets whether the specified policy is enabled.
        /// </summary>
        [DataMember]
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Gets whether the current <see cref="NamingPolicy"/> is enabled and exists.
        /// </summary>
        public bool Exists
        {
            // The default instance is enabled yet reports false here, which lets callers tell a
            // real policy from the placeholder.
            get { return this.IsEnabled && !this.isDefault; }
        }

        #endregion

        #region Default policy

        public static NamingPolicy DefaultNamingPolicy
        {
            get
            {
                if (defaultNamingPolicy == null)
                {
                    // Marked primary with an empty prefix, suffix and rule identifier. Setting
                    // isDefault afterwards is what makes Exists false for this instance.
                    defaultNamingPolicy = new NamingPolicy(string.Empty, string.Empty, string.Empty, true);
                    defaultNamingPolicy.isDefault = true;
                }

                return defaultNamingPolicy;
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Gets the hash code of the instance
        /// </summary>
        public override int GetHashCode()
        {
            // Hashes Exists rather than IsEnabled and isDefault separately. Equals compares both
            // of those, and equal policies share both, so their hashes still agree. The properties
            // are settable, so changing one after the policy is stored in a hash set or dictionary
            // leaves it filed under the old hash.
            var hash = 17;
            hash = hash * 23 + ((this.Prefix != null) ? this.Prefix.GetHashCode() : 0);
            hash = hash * 23 + ((this.Suffix != null) ? this.Suffix.GetHashCode() : 0);
            hash = hash * 23 + ((this.RuleIdentifier != null) ? this.RuleIdentifier.GetHashCode() : 0);
            hash = hash * 23 + this.IsPrimary.GetHashCode();
            hash = hash * 23 + this.Exists.GetHashCode();

            return hash;
        }

        /// <summary>
        /// Indicates whether the current <see cref="NamingPolicy"/> is equal to another <see cref="NamingPolicy"/>.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(NamingPolicy other)
        {
            if (ReferenceEquals(other, null))
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // CompareOrdinal treats two nulls as equal and treats null as differing from every
            // string, so a null Prefix does not equal an empty Prefix.
            return string.CompareOrdinal(this.Prefix, other.Prefix) == 0
                    && string.CompareOrdinal(this.Suffix, other.Suffix) == 0
                    && string.CompareOrdinal(this.RuleIdentifier, other.RuleIdentifier) == 0
                    && this.IsPrimary == other.IsPrimary
                    && this.IsEnabled == other.IsEnabled
                    && this.isDefault == other.isDefault;
        }

        /// <summary>
        /// Indicates whether the current <see cref="NamingPolicy"/> is equal to another <see cref="NamingPolicy"/>.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Objects that are not policies, and null, return false here before the typed overload
            // runs.
            var other = obj as NamingPolicy;
            if (other == null)
                return false;

            return this.Equals(other);
        }

        #endregion
    }
}
