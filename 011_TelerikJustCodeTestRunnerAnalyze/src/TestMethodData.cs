/*
 * Base serializable record for one test method, adding the method's spans, name, file, ignore flag
 * and declaring type to the class record. Create fills it from the language model's class and
 * member, and the framework-specific records call it and copy its fields. Equality and hashing
 * identify a method by full name, project file path, method file path and name span only.
 */
using System;
using System.Runtime.Serialization;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.TestRunner.Analyzers.Core
{
    [DataContract]
    public class TestMethodData : TestClassData
    {
        [DataMember]
        public CodeSpan MethodCodeSpan
        {
            get;
            set;
        }

        [DataMember]
        public CodeSpan MethodNameCodeSpan
        {
            get;
            set;
        }

        [DataMember]
        public string MethodName
        {
            get;
            set;
        }

        [DataMember]
        public FilePath MethodFilePath
        {
            get;
            set;
        }

        [DataMember]
        public bool IsMethodIgnored
        {
            get;
            set;
        }

        [DataMember]
        public string OwnerNamespaceName
        {
            get;
            set;
        }

        [DataMember]
        public string OwnerClassName
        {
            get;
            set;
        }

        /// <summary>
        /// Joins with a dot even when a part is empty, so an empty namespace and class C give ".C".
        /// </summary>
        public string OwnerFullClassName
        {
            get
            {
                return string.Format("{0}.{1}", OwnerNamespaceName, OwnerClassName);
            }
        }

        /// <summary>
        /// For example, FullyQualifiedClassName "A.Tests" and MethodName "Run" give "A.Tests.Run".
        /// </summary>
        public string FullMethodName
        {
            get
            {
                return string.Format("{0}.{1}", FullyQualifiedClassName, MethodName);
            }
        }

        /// <summary>
        /// The class names, namespace and project come from classtype, while the Owner fields and
        /// MethodFilePath come from the member's own file and declaring class, which can differ
        /// from classtype. MethodCodeSpan runs from the member's modifiers to its end. The ignore
        /// flags and TestMethods are not set.
        /// </summary>
        public static TestMethodData Create(Classtype classtype, Member member)
        {
            return new TestMethodData()
            {
                MethodCodeSpan = new CodeSpan(member.GetModifiersStartLocation(), member.GetEndLocation()),
                ClassCodeSpan = classtype.GetCodeSpan(),
                ClassNameCodeSpan = classtype.GetIdentifierSpan(),
                MethodNameCodeSpan = member.GetIdentifierSpan(),
                FilePath = classtype.GetFile().GetFilePath(),
                ClassName = classtype.GetIdentifierString(member.GetLanguage()),
                NamespaceName = TestAnalyzer.GetContainerName(classtype),
                FullyQualifiedClassName = TestAnalyzer.GetFullyQualifiedClassName(classtype),
                MethodName = member.GetNameString(member.GetLanguage()),
                MethodFilePath = member.GetFile().GetFilePath(),
                OwnerClassName = member.GetEnclosingClasstype().GetIdentifierString(member.GetLanguage()),
                OwnerNamespaceName = TestAnalyzer.GetContainerName(member.GetEnclosingClasstype()),
                ProjectName = classtype.GetFile().ProjectName,
                ProjectFilePath = classtype.GetFile().ProjectIdentifier
            };
        }

        /// <summary>
        /// XORs the hashes of the same four values that Equals compares, so equal records hash
        /// alike; ProjectFilePath and MethodFilePath must be non-null here.
        /// </summary>
        public override int GetHashCode()
        {
            return FullMethodName.GetHashCode() ^
                   ProjectFilePath.GetHashCode() ^
                   MethodFilePath.GetHashCode() ^
                   MethodNameCodeSpan.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            var other = obj as TestMethodData;
            if (other == null)
            {
                return false;
            }

            // The full method name and project path are compared ordinally, so case matters; the
            // method file path uses its own Equals and the span uses ==.
            if (this.FullMethodName.Equals(other.FullMethodName, StringComparison.Ordinal) &&
                this.ProjectFilePath.Equals(other.ProjectFilePath, StringComparison.Ordinal) &&
                this.MethodFilePath.Equals(other.MethodFilePath) &&
                this.MethodNameCodeSpan == other.MethodNameCodeSpan)
            {
                return true;
            }

            return false;
        }
    }
}
