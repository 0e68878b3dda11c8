/*
 * Wraps a path string as a data-contract value whose equality and hash ignore letter case by
 * ordinal comparison. Two instances that differ only in casing therefore count as the same path.
 */
using System;
using System.Runtime.Serialization;

namespace Telerik.JustCode.CommonSettings
{
    /// <summary>
    /// A file path relative to the solution folder.
    /// </summary>
    [DataContract(Namespace = "")]
    public class RelativeFilePath : IEquatable<RelativeFilePath>
    {
        public RelativeFilePath(string path)
        {
            this.Path = path;
        }

        [DataMember]
        public string Path { get; private set; }

        public bool Equals(RelativeFilePath other)
        {
            // A null other is never equal, and a null Path equals only another null Path.
            return other != null && string.Equals(this.Path, other.Path, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as RelativeFilePath);
        }

        public override int GetHashCode()
        {
            // Uses the same case-insensitive comparer as Equals, so "A\b.cs" and "a\B.cs" hash
            // alike; a null Path hashes to 0.
            return this.Path == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(this.Path);
        }
    }
}
