/*
 * Maps relative file paths to their ignored problems. Only Value is a DataMember, so IsModified is
 * not serialized. Two options are equal when their dictionaries hold equal sets under the same
 * keys.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.CommonSettings
{
    /// <summary>
    /// The ignored errors and warnings, per file.
    /// </summary>
    [DataContract(Namespace = "")]
    public class IgnoredErrorsOption : ISettingsOption<Dictionary<RelativeFilePath, IgnoredProblemsSet>>
    {
        [DataMember]
        public Dictionary<RelativeFilePath, IgnoredProblemsSet> Value { get; set; }

        public bool IsModified { get; set; }

        public bool Equals(ISettingsOption<Dictionary<RelativeFilePath, IgnoredProblemsSet>> other)
        {
            if (ReferenceEquals(other, null) || other.GetType() != this.GetType())
            {
                return false;
            }

            if (this.Value == null || other.Value == null)
            {
                // Two null dictionaries are equal; a null and a non-null dictionary are not.
                return this.Value == other.Value;
            }

            IgnoredProblemsSet otherProblems;
            // Equal counts plus every key of this found in other means both hold the same keys.
            // The sets are compared with object.Equals.
            return this.Value.Count == other.Value.Count
                && this.Value.All(entry => other.Value.TryGetValue(entry.Key, out otherProblems) && object.Equals(entry.Value, otherProblems));
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as ISettingsOption<Dictionary<RelativeFilePath, IgnoredProblemsSet>>);
        }

        public override int GetHashCode()
        {
            // Equal options have equal counts, so the count is a valid hash.
            return this.Value == null ? 0 : this.Value.Count;
        }

        public static implicit operator IgnoredErrorsOption(Dictionary<RelativeFilePath, IgnoredProblemsSet> value)
        {
            return new IgnoredErrorsOption { Value = value };
        }
    }
}
