/*
 * Represents a template built from a list of file descriptions, on top of the acronym, ID,
 * description, type and version that TemplateDefinitionBase holds. Equality runs through
 * EqualsAllMembers. The base compares the shared members, then this type adds a comparison of the
 * file descriptions that ignores their order. The Equals overloads fix the version at
 * DefaultTemplateDefinitions.CurrentTemplateStructureVersion. UpdateDataFromTemplate lets a stored
 * template take data from a source template when the stored structure version is older than the
 * current one, copying each file description into a new instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Telerik.JustCode.CodeTemplates.Options
{
  public class FileTemplateDefinition : TemplateDefinitionBase, IEquatable<FileTemplateDefinition>
  {
    public FileTemplateDefinition()
      : this(null, null, Guid.Empty, null, TemplateTypes.None, 0)
    {
    }

    /// <summary>
    /// Copies only the base members, and the file list starts empty because null is passed on. A
    /// Guid.Empty ID on the source is replaced by a new one in the base constructor.
    /// </summary>
    public FileTemplateDefinition(TemplateDefinitionBase templateDefinitionBase)
      : this(null, templateDefinitionBase.Acronym, templateDefinitionBase.ID, templateDefinitionBase.Description, templateDefinitionBase.Type, templateDefinitionBase.Version)
    {
    }

    public FileTemplateDefinition(IEnumerable<FileTemplateDescription> fileDescriptions, TemplateAcronym acronym, Guid id, string description, TemplateTypes type)
      : this(fileDescriptions, acronym, id, description, type, 0)
    {
    }

    public FileTemplateDefinition(IEnumerable<FileTemplateDescription> fileDescriptions, TemplateAcronym acronym, Guid id, string description, TemplateTypes type, int version)
      : base(acronym, id, description, type, version)
    {
      // The sequence is copied into a new list, so later changes to the caller's sequence do not
      // reach this instance. Null gives an empty list, so the property is non-null after
      // construction.
      this.FileDescriptions = fileDescriptions != null ? fileDescriptions.ToList() : new List<FileTemplateDescription>();
    }

    // The sub type is not kept: nothing reads it.
    public FileTemplateDefinition(IEnumerable<FileTemplateDescription> fileDescriptions, TemplateAcronym acronym, Guid id, string description, TemplateTypes type, CodeTemplates.VisualStudio.VSTemplate.TemplateSubType subType)
      : this(fileDescriptions, acronym, id, description, type, 0)
    {
    }

    [DataMember]
    public List<FileTemplateDescription> FileDescriptions { get; set; }

    public override bool EqualsAllMembers(TemplateDefinitionBase value, int templateDefinitionVersion)
    {
      if (object.ReferenceEquals(null, value))
      {
        return false;
      }
      if (object.ReferenceEquals(this, value))
      {
        return true;
      }

      // The base comparison is computed first. When value is not a FileTemplateDefinition, it is
      // the whole result.
      bool baseEquals = base.EqualsAllMembers(value, templateDefinitionVersion);
      var fileTemplateDefinition = value as FileTemplateDefinition;
      if (fileTemplateDefinition != null)
      {
        var fileTemplateDefinitionOther = value as FileTemplateDefinition;
        // Two null lists count as equal and one null list as unequal, so an empty list and a null
        // list are not equal.
        if (FileDescriptions == null
            && fileTemplateDefinitionOther.FileDescriptions == null)
        {
          return baseEquals;
        }

        if (FileDescriptions == null
            || fileTemplateDefinitionOther.FileDescriptions == null)
        {
          return false;
        }

        // The lists match when their counts are equal and no item of this list is missing from the
        // other, using FileTemplateDescription equality. Order is ignored, so [A, B] equals [B,
        // A].
        return baseEquals
               && FileDescriptions.Count == fileTemplateDefinitionOther.FileDescriptions.Count
               && !FileDescriptions.Except(fileTemplateDefinitionOther.FileDescriptions).Any();
      }

      return baseEquals;
    }

    public bool Equals(FileTemplateDefinition value)
    {
      return this.EqualsAllMembers(value, DefaultTemplateDefinitions.CurrentTemplateStructureVersion);
    }

    public override bool Equals(object obj)
    {
      var t = obj as FileTemplateDefinition;
      if (t == null)
      {
        return false;
      }

      return this.Equals(t);
    }

    public override int GetHashCode()
    {
      int result = base.GetHashCode();

      if (FileDescriptions != null && FileDescriptions.Count > 0)
      {
        foreach (var item in FileDescriptions)
        {
          // Each description multiplies the running hash by 23 plus its own hash. Multiplication
          // commutes, so reordering the list leaves the hash unchanged. For a base hash of 100 and
          // one item hashing to 2, the result is 100 * 25 = 2500.
          result *= 23 + item.GetHashCode();
        }
      }

      return result;
    }

    public override void UpdateDataFromTemplate(TemplateDefinitionBase sourceTemplate, int fromTemplateStructureVersion)
    {
      // This is the same guard as the base method: nothing is updated from a null source, or when
      // the stored data is already at or above the current structure version.
      if (sourceTemplate == null || fromTemplateStructureVersion >= DefaultTemplateDefinitions.CurrentTemplateStructureVersion)
      {
        return;
      }

      base.UpdateDataFromTemplate(sourceTemplate, fromTemplateStructureVersion);

      if (fromTemplateStructureVersion >= 0)
      {
        var fileTemplateDefinition = sourceTemplate as FileTemplateDefinition;
        if (fileTemplateDefinition != null && fileTemplateDefinition.FileDescriptions != null)
        {
          // Each description is rebuilt with the copy constructor, so the two templates share no
          // FileTemplateDescription instances. A source whose list is null leaves this list
          // unchanged.
          this.FileDescriptions = new List<FileTemplateDescription>(fileTemplateDefinition.FileDescriptions.Select(x => new FileTemplateDescription(x)));
        }
      }
    }
  }
}
