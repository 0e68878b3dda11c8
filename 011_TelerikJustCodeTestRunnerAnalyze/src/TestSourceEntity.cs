using System;
using System.Runtime.Serialization;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.TestRunner.Core.Data;

namespace Telerik.JustCode.TestRunner.Analyzers.Core {
  [DataContract]
  public class TestSourceEntity : SourceEntity
  {

    protected TestSourceEntity()
    {
    }

    [DataMember]
    public TestData TestData { get; set; }

    [DataMember]
    public string ProjectFilePath { get; set; }

    [DataMember]
    public bool Ignored { get; set; }

    // id and containing directory - this is a property it's only used as an extra help to send the selected test method to the collector
    [IgnoreDataMember]
    public Guid Id { get { return this.TestData.Id; } }

    public static TestSourceEntity CreateFromTestMethodData(TestMethodData testMethodData) {
      var result = new TestSourceEntity();

      // source entity is for the method declaration
      // notice when an actual method overrides or implements another one - they point to the same declaration, but are different as entities
      result.ContainerName = testMethodData.FullyQualifiedClassName;
      result.ContainerKind = SourceEntityKind.Class;
      result.Filepath = testMethodData.MethodFilePath;
      result.IdentifierSpan = testMethodData.MethodNameCodeSpan;
      result.Name = testMethodData.MethodName;
      result.Kind = SourceEntityKind.Method;

      // create the source entity for the class in case the method declaration has a different class
      // the result is again a method and the class entity is passed as a class type entity - used only for the SourceEntityExplorer - or when using the documentation
      // there will be no direct function to get this entity
      var classEntity = new TestSourceEntity();
      classEntity.Kind = SourceEntityKind.Class;
      classEntity.ContainerName = testMethodData.NamespaceName;
      classEntity.ContainerKind = SourceEntityKind.Namespace;
      classEntity.Filepath = testMethodData.FilePath;
      classEntity.IdentifierSpan = testMethodData.ClassNameCodeSpan;
      classEntity.Name = testMethodData.ClassName;

      if (testMethodData.IsClassIgnored) {
        classEntity.Ignored = true;
      }

      if (testMethodData.IsClassIgnored || testMethodData.IsMethodIgnored) {
        result.Ignored = true;
      }

      result.ClassTypeEntity = classEntity;

      result.Project = testMethodData.ProjectName;
      result.ProjectFilePath = testMethodData.ProjectFilePath;

      result.TestData = testMethodData;

      return result;
    }

    public bool Equals(TestSourceEntity other) {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      return base.Equals(other) && this.TestData.Equals(other.TestData) && this.Ignored == other.Ignored;
    }

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      return Equals(obj as TestSourceEntity);
    }

    public override int GetHashCode() {
      unchecked {
        var hashCode = base.GetHashCode();

        // some sourceEntities have other sourceEntities as class types, this is why we must consider the property as well
        var mycEntity = this.ClassTypeEntity as TestSourceEntity;
        if (mycEntity != null) {
          if (mycEntity.TestData != null) {
            hashCode = (hashCode * 29) + mycEntity.TestData.GetHashCode();
          }

          hashCode = (hashCode * 29) + mycEntity.Ignored.GetHashCode();
        }

        return (hashCode * 29) + this.Ignored.GetHashCode();
      }
    }
  }
}
