/*
 * Builds serializable MSpec test-method records. MSpecBehaviorTestMethodData copies an existing
 * TestMethodData and adds two links, one to the data of a behaves-like field and one to a behavior
 * specification's data. MSpecTestMethodData holds child records in a list and is built from the
 * language model through TestMethodData.Create. Neither class overrides hashing or equality, so
 * both follow the TestMethodData rules.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.TestRunner.Analyzers.Core.MSpec
{
    [DataContract]
    public class MSpecBehaviorTestMethodData : TestMethodData
    {
        [DataMember]
        public TestMethodData BehavesLikeFieldTestData { get; set; }

        [DataMember]
        public TestMethodData BehaviorSpecificationTestData { get; set; }

        /// <summary>
        /// Copies the identifier, spans, names, paths and both ignore flags from the source; the
        /// caller must set the two link properties and TestMethods.
        /// </summary>
        public static MSpecBehaviorTestMethodData Create(TestMethodData testMethodData)
        {
            return new MSpecBehaviorTestMethodData()
            {
                UniqueRunnerIdentifier = testMethodData.UniqueRunnerIdentifier,
                MethodCodeSpan = testMethodData.MethodCodeSpan,
                ClassCodeSpan = testMethodData.ClassCodeSpan,
                ClassNameCodeSpan = testMethodData.ClassNameCodeSpan,
                MethodNameCodeSpan = testMethodData.MethodNameCodeSpan,
                FilePath = testMethodData.FilePath,
                ClassName = testMethodData.ClassName,
                NamespaceName = testMethodData.NamespaceName,
                FullyQualifiedClassName = testMethodData.FullyQualifiedClassName,
                MethodName = testMethodData.MethodName,
                MethodFilePath = testMethodData.MethodFilePath,
                OwnerClassName = testMethodData.OwnerClassName,
                OwnerNamespaceName = testMethodData.OwnerNamespaceName,
                ProjectName = testMethodData.ProjectName,
                ProjectFilePath = testMethodData.ProjectFilePath,
                IsClassIgnored = testMethodData.IsClassIgnored,
                IsMethodIgnored = testMethodData.IsMethodIgnored
            };
        }
    }

    [DataContract]
    public class MSpecTestMethodData : TestMethodData
    {
        /// <summary>
        /// Children starts as an empty list so callers can add to it right away.
        /// </summary>
        public MSpecTestMethodData()
        {
            this.Children = new List<TestMethodData>();
        }

        [DataMember]
        public List<TestMethodData> Children
        {
            get; 
            set;
        }

        /// <summary>
        /// Copies only the fields that TestMethodData.Create fills, so UniqueRunnerIdentifier and
        /// the ignore flags keep their defaults and Children stays empty.
        /// </summary>
        public static MSpecTestMethodData Create(Classtype classtype, Member method)
        {
            var baseTestData = TestMethodData.Create(classtype, method);

            return new MSpecTestMethodData()
            {
                MethodCodeSpan = baseTestData.MethodCodeSpan,
                ClassCodeSpan = baseTestData.ClassCodeSpan,
                ClassNameCodeSpan = baseTestData.ClassNameCodeSpan,
                MethodNameCodeSpan = baseTestData.MethodNameCodeSpan,
                FilePath = baseTestData.FilePath,
                ClassName = baseTestData.ClassName,
                NamespaceName = baseTestData.NamespaceName,
                FullyQualifiedClassName = baseTestData.FullyQualifiedClassName,
                MethodName = baseTestData.MethodName,
                MethodFilePath = baseTestData.MethodFilePath,
                OwnerClassName = baseTestData.OwnerClassName,
                OwnerNamespaceName = baseTestData.OwnerNamespaceName,
                ProjectName = baseTestData.ProjectName,
                ProjectFilePath = baseTestData.ProjectFilePath
            };
        }
    }
}
