/*
 * Extends TestMethodData with an IsDataDriven flag that takes part in equality and hashing. It
 * also adds a factory that copies the common fields from TestMethodData.Create.
 */
using System.Runtime.Serialization;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.TestRunner.Analyzers.Core.XUnit {
  /// <summary>
  /// Marked DataContract so IsDataDriven is serialized with the base members when TestAnalyzer
  /// stores and loads test data.
  /// </summary>
  [DataContract]
  public class XUnitTestMethodData : TestMethodData
  {
    // gets data from an XUnit XUnitTestCase - shows if the Test is from Data
    [DataMember]
    public bool IsDataDriven { get; set; }


    /// <summary>
    /// Mixes the flag into the base hash, so a data-driven entry and a plain entry for the same
    /// method hash apart, matching Equals.
    /// </summary>
    public override int GetHashCode() {
      var result = base.GetHashCode();
      result = result * 23 + this.IsDataDriven.GetHashCode();

      return result;
    }

    public bool Equals(XUnitTestMethodData other) {
      if (ReferenceEquals(null, other)) {
        return false;
      }

      if (ReferenceEquals(this, other)) {
        return true;
      }

      return base.Equals(other) && this.IsDataDriven == other.IsDataDriven;
    }

    /// <summary>
    /// Returns false for any object that is not an XUnitTestMethodData, including a base
    /// TestMethodData with identical fields.
    /// </summary>
    public override bool Equals(object obj) {
      var other = obj as XUnitTestMethodData;

      if (other == null) {
        return false;
      }

      return this.Equals(other);
    }

    /// <summary>
    /// Hides the base Create. Only the listed fields are copied, so UniqueRunnerIdentifier, the
    /// ignore flags and IsDataDriven keep their defaults until the caller sets them.
    /// </summary>
    public new static XUnitTestMethodData Create(Classtype classtype, Member member) {
      var testMethodData = TestMethodData.Create(classtype, member);

      var xUnitTestMethodData = new XUnitTestMethodData
                                {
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
                                  ProjectFilePath = testMethodData.ProjectFilePath
                                };

      return xUnitTestMethodData;

    }
  }
}
