/*
 * Describes a Jasmine spec as a serializable test-method record that adds the spec's occurrence
 * order, its full spec name and a list of references to TestMethodData. Hashing and equality
 * extend the base rules with the order and the references, and FullSpecName takes part in neither.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Telerik.JustCode.TestRunner.Analyzers.Core.Jasmine
{
    [DataContract]
    public class JasmineTestMethodData : TestMethodData
    {
        [DataMember]
        public int OccurrenceOrder
        {
            get;
            set;
        }

        [DataMember]
        public string FullSpecName
        {
            get;
            set;
        }
        
        [DataMember]
        public List<string> References
        {
            get;
            set;
        }

        /// <summary>
        /// Mixes the order and then each non-null reference into the base hash with a multiplier of
        /// 23. With a base hash of 5 and order 2, the value is 5 * 23 + 2 = 117 before any
        /// reference is added.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = base.GetHashCode();

            hash = hash * 23 + OccurrenceOrder.GetHashCode();

            if (References != null)
            {
                foreach (var reference in References)
                {
                    if (reference != null)
                    {
                        hash = hash * 23 + reference.GetHashCode();
                    }
                }
            }

            return hash;
        }

        public bool Equals(JasmineTestMethodData other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Both reference lists must be null, or both must be non-null with equal counts and
            // equal items in the same order; a null list never equals an empty one.
            return base.Equals(other) &&
                OccurrenceOrder == other.OccurrenceOrder &&
                ((this.References == null && other.References == null) ||
                (this.References != null && other.References != null
                && this.References.Count == other.References.Count && this.References.SequenceEqual(other.References)));
        }

        /// <summary>
        /// An argument of any other type compares false, including a plain TestMethodData for the
        /// same method.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as JasmineTestMethodData;
            if (other == null)
            {
                return false;
            }

            return Equals(other);
        }

        public override string ToString()
        {
            return string.Format("NUnitMethodData Name:{0} OccurrenceOrder:{1}", MethodName, this.OccurrenceOrder);
        }
    }
}
