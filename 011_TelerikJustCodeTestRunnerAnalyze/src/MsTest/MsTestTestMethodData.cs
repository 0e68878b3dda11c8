/*
 * Describes an MSTest test method as a serializable record that adds a data-driven flag to
 * TestMethodData. The flag joins the hash and the equality check, so the same method compares
 * unequal when only one record is data driven. Create copies the base fields built by
 * TestMethodData.Create and leaves the flag false.
 */
using System.Runtime.Serialization;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.TestRunner.Analyzers.Core.MsTest
{
    [DataContract]
    public class MsTestTestMethodData : TestMethodData
    {
        [DataMember]
        public bool IsDataDriven
        {
            get;
            set;
        }

        /// <summary>
        /// Base hash times 23 plus the flag's hash (1 or 0); a base of 7 gives 161 or 162.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = base.GetHashCode();

            hash = hash * 23 + IsDataDriven.GetHashCode();

            return hash;
        }

        public bool Equals(MsTestTestMethodData other)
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
        /// An argument of any other type compares false, a base TestMethodData included.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as MsTestTestMethodData;
            if (other == null)
            {
                return false;
            }

            return Equals(other);
        }

        /// <summary>
        /// UniqueRunnerIdentifier and the ignore flags are not copied and keep their defaults.
        /// </summary>
        public static MsTestTestMethodData Create(Classtype classtype, Member member)
        {
            var nUnitTestMethodData = TestMethodData.Create(classtype, member);

            var result = new MsTestTestMethodData()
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

            return result;
        }
    }
}
