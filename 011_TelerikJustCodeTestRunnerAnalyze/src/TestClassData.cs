/*
 * Describes a test class as a serializable record: its file, the spans of its body and its name,
 * its names, its project, its ignore flag and its test methods. TestMethodData derives from it, so
 * every method record carries these class fields too. All properties are plain settable values,
 * and TestMethods starts null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.TestRunner.Core.Data;

namespace Telerik.JustCode.TestRunner.Analyzers.Core
{
    [DataContract]
    public class TestClassData : TestData
    {
        [DataMember]
        public List<TestMethodData> TestMethods
        {
            get;
            set;
        }

        [DataMember]
        public FilePath FilePath
        {
            get;
            set;
        }

        [DataMember]
        public CodeSpan ClassCodeSpan
        {
            get;
            set;
        }

        /// <summary>
        /// TestMethodData.Create fills this from the class's identifier span, and fills
        /// ClassCodeSpan from the class's whole code span.
        /// </summary>
        [DataMember]
        public CodeSpan ClassNameCodeSpan
        {
            get;
            set;
        }

        [DataMember]
        public string ClassName
        {
            get;
            set;
        }

        [DataMember]
        public string FullyQualifiedClassName
        {
            get;
            set;
        }

        [DataMember]
        public string NamespaceName
        {
            get;
            set;
        }

        [DataMember]
        public string ProjectName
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

        [DataMember]
        public bool IsClassIgnored
        {
            get;
            set;
        }
    }
}
