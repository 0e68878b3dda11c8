/*
 * Describes an MbUnit test method as a serializable record that adds a data-driven flag to
 * TestMethodData and folds it into hashing and equality. As a result, two records for the same
 * method differ when only one is data driven. Create builds the base data from the class and
 * member and copies its fields; IsDataDriven stays false until a caller sets it.
 */
using System.Runtime.Serialization;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.TestRunner.Analyzers.Core.MbUnit
{
    [DataContract]
    public class MbUnitTestMethodData : TestMethodData
    {
        [DataMember]
        public bool IsDataDriven
        {
            get;
            set;
        }

        /// <summary>
        /// Multiplies the base hash by 23 and adds the flag's hash, which is 1 for true and 0 for
        /// false; a base hash of 10 gives 230 or 231.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = base.GetHashCode();

            hash = hash * 23 + IsDataDriven.GetHashCode();

            return hash;
        }

        public bool Equals(MbUnitTestMethodData other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return base.Equals(other) && IsDataDriven == other.IsDataDriven;
        }

        /// <summary>
        /// Only another MbUnitTestMethodData can be equal; a plain TestMethodData for the same
        /// method compares false here.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as MbUnitTestMethodData;
            if (other == null)
            {
                return false;
            }

            return Equals(other);
        }

        public static MbUnitTestMethodData Create(Classtype classtype, Member member)
        {
            var nUnitTestMethodData = TestMethodData.Create(classtype, member);

            return new MbUnitTestMethodData()
            {
                MethodCodeSpan = nUnitTestMethodData.MethodCodeSpan,
                ClassCodeSpan = nUnitTestMethodData.ClassCodeSpan,
                ClassNameCodeSpan = nUnitTestMethodData.ClassNameCodeSpan,
                MethodNameCodeSpan = nUnitTestMethodData.MethodNameCodeSpan,
                FilePath = nUnitTestMethodData.FilePath,
                ClassName = nUnitTestMethodData.ClassName,
                NamespaceName = nUnitTestMethodData.NamespaceName,
                FullyQualifiedClassName = nUnitTestMethodData.FullyQualifiedClassName,
                MethodName = nUnitTestMethodData.MethodName,
                MethodFilePath = nUnitTestMethodData.MethodFilePath,
                OwnerClassName = nUnitTestMethodData.OwnerClassName,
                OwnerNamespaceName = nUnitTestMethodData.OwnerNamespaceName,
                ProjectName = nUnitTestMethodData.ProjectName,
                ProjectFilePath = nUnitTestMethodData.ProjectFilePath
            };
        }

        public override string ToString()
        {
            // Shows IsDataDriven under the label IsTestcase.
            return string.Format("NUnitMethodData Name:{0} IsTestcase:{1}", MethodName, this.IsDataDriven);
        }
    }
}
