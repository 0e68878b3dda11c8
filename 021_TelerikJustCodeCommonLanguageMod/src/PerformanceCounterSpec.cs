/*
 * An immutable, serializable pair of performance counter category and counter name with value
 * equality. Equality and the operators compare both names ordinally and case-sensitively, and the
 * hash XORs the two string hashes.
 */
using System;
using System.Runtime.Serialization;

namespace Telerik.JustCode.CommonLanguageModel
{
    [DataContract]
    public struct PerformanceCounterSpec : IEquatable<PerformanceCounterSpec>
    {
        [DataMember]
        readonly string categoryName;
        [DataMember]
        readonly string counterName;

        public string CategoryName
        {
            get { return this.categoryName; }
        }

        public string CounterName
        {
            get { return this.counterName; }
        }

        public PerformanceCounterSpec(string categoryName, string counterName)
        {
            this.categoryName = categoryName;
            this.counterName = counterName;
        }


        /// <summary>
        /// Uses string ==, so Processor and processor give different specs; a null name equals only
        /// another null.
        /// </summary>
        public bool Equals(PerformanceCounterSpec other)
        {
            return this.categoryName == other.categoryName &&
                   this.counterName == other.counterName;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is PerformanceCounterSpec))
                return false;

            return this.Equals((PerformanceCounterSpec) obj);
        }

        /// <summary>
        /// Both names must be non-null here, because each one is dereferenced; swapping the two
        /// names gives the same hash but not an equal value.
        /// </summary>
        public override int GetHashCode()
        {
            return this.categoryName.GetHashCode() ^ this.counterName.GetHashCode();
        }
        
        public override string ToString()
        {
            // Example: category Process with counter Handle Count prints as Process:Handle Count.
            return this.categoryName + ":" + this.counterName;
        }
        
        public static bool operator ==(PerformanceCounterSpec one, PerformanceCounterSpec two)
        {
            return one.Equals(two);
        }
        
        public static bool operator !=(PerformanceCounterSpec one, PerformanceCounterSpec two)
        {
            return !one.Equals(two);
        }
    }
}
