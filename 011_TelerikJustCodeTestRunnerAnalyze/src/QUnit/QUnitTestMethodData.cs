/*
 * Holds QUnit data in two serializable records. AddScriptReferenceData is an IEngineData that
 * carries three paths set in its constructor. QUnitTestMethodData adds an occurrence order, the
 * exact test name, the framework file and a reference list to TestMethodData. Its hashing and
 * equality extend the base rules with the order and references only, so ExactTestName and
 * FrameworkFile never affect them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.TestRunner.Analyzers.Core.QUnit
{
    [DataContract]
    public class AddScriptReferenceData : IEngineData
    {
        [DataMember]
        public string TestFrameworkFilePath
        {
            get; 
            set;
        }

        [DataMember]
        public string JustCodeJavaScriptFilePath
        {
            get;
            set;
        }

        [DataMember]
        public string ProjectFilePath
        {
            get;
            set;
        }

        /// <summary>
        /// Stores the three paths exactly as passed, with no checks for null or empty values.
        /// </summary>
        public AddScriptReferenceData(string testFrameworkFilePath, string justCodeJavaScriptFilePath, string projectFilePath)
        {
            this.TestFrameworkFilePath = testFrameworkFilePath;
            this.JustCodeJavaScriptFilePath = justCodeJavaScriptFilePath;
            this.ProjectFilePath = projectFilePath;
        }
    }

    [DataContract]
    public class QUnitTestMethodData : TestMethodData
    {
        [DataMember]
        public int OccurrenceOrder
        {
            get;
            set;
        }

        [DataMember]
        public string ExactTestName
        {
            get;
            set;
        }

        [DataMember]
        public string FrameworkFile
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
        /// Folds the order and each non-null reference into the base hash with a multiplier of 23;
        /// a base of 4 with order 1 gives 93 before the references.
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

        public bool Equals(QUnitTestMethodData other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // The cast to object makes this call bind to the override below; without it the call
            // would resolve back to this overload and recurse without end.
            return this.Equals((object)other);
        }

        /// <summary>
        /// The comparison lives here: it returns false for null or any other type, then requires
        /// base equality, equal orders, and reference lists that are both null or hold equal items
        /// in the same order.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as QUnitTestMethodData;
            if (other == null)
            {
                return false;
            }
            
            return base.Equals(other) &&
                   OccurrenceOrder == other.OccurrenceOrder &&
                   ((this.References == null && other.References == null) ||
                   (this.References != null && other.References != null 
                   && this.References.Count == other.References.Count && this.References.SequenceEqual(other.References)));
        }

        public override string ToString()
        {
            return string.Format("NUnitMethodData Name:{0} OccurrenceOrder:{1}", MethodName, OccurrenceOrder);
        }
    }
}
