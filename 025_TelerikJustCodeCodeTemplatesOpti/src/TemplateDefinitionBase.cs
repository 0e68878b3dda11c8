/*
 * Holds the members every template shares and defines the version-dependent equality and upgrade
 * logic that subclasses extend. For structure versions below 1, EqualsAllMembers compares only the
 * acronym. From version 1 on it also compares ID, type and description. The Equals overloads pass
 * the current structure version. UpdateDataFromTemplate copies ID, description and type from a
 * source when the stored data comes from an older structure version.
 */
using System;
using System.Runtime.Serialization;

namespace Telerik.JustCode.CodeTemplates.Options
{
  [DataContract]
  public abstract class TemplateDefinitionBase : IEquatable<TemplateDefinitionBase>
  {
    public TemplateDefinitionBase()
      : this(null, Guid.Empty, null, TemplateTypes.None, 0)
    {
    }

    public TemplateDefinitionBase(TemplateAcronym acronym, Guid id, string description, TemplateTypes type)
      : this(acronym, id, description, type, 0)
    {
    }

    public TemplateDefinitionBase(TemplateAcronym acronym, Guid id, string description, TemplateTypes type, int version)
    {
      this.Acronym = acronym;
      // An empty ID means none was supplied, so a new one is generated and every instance ends up
      // with a non-empty ID. TemplateDefinitionList pairs items by this ID.
      this.ID = id != Guid.Empty ? id : Guid.NewGuid();
      this.Description = description;
      this.Type = type;
      this.Version = version;
    }

    [DataMember]
    public int Version { get; set; }

    [DataMember]
    public TemplateAcronym Acronym { get; set; }

    [DataMember]
    public Guid ID { get; set; }

    [DataMember]
    public string Description { get; set; }

    [DataMember]
    public TemplateTypes Type { get; set; }

    public virtual bool EqualsAllMembers(TemplateDefinitionBase value, int templateDefinitionVersion)
    {
      if (object.ReferenceEquals(null, value))
      {
        return false;
      }
      if (object.ReferenceEquals(this, value))
      {
        return true;
      }
      bool acronymEquality = false;
      // Two null acronyms are equal, while one null and one set acronym are not.
      if (object.ReferenceEquals(null, this.Acronym) || object.ReferenceEquals(null, value.Acronym))
      {
        acronymEquality = object.ReferenceEquals(this.Acronym, value.Acronym);
      }
      else
      {
        acronymEquality = this.Acronym.Equals(value.Acronym);
      }

      // Below version 1 only the acronym counts, so templates with different IDs or descriptions
      // still match.
      if (templateDefinitionVersion < 1)
      {
        return acronymEquality;
      }

      if (templateDefinitionVersion >= 1)
      {
        // From version 1 on, every member except Version must match.
        if (acronymEquality
            && this.ID.Equals(value.ID)
            && this.Type.Equals(value.Type))
        {
          return this.DescriptionEquals(value);
        }
        return false;
      }

      return false;
    }

    private bool DescriptionEquals(TemplateDefinitionBase value)
    {
      // Null and empty descriptions count as equal.
      if (string.IsNullOrEmpty(this.Description)
          && string.IsNullOrEmpty(value.Description))
      {
        return true;
      }

      return this.Description == value.Description;
    }

    public bool Equals(TemplateDefinitionBase value)
    {
      return this.EqualsAllMembers(value, DefaultTemplateDefinitions.CurrentTemplateStructureVersion);
    }

    public override bool Equals(object obj)
    {
      var t = obj as TemplateDefinitionBase;
      if (t == null)
      {
        return false;
      }

      return this.Equals(t);
    }

    public override int GetHashCode()
    {
      int hash = 17;
      // Version is left out of the hash, and equality never compares it either.
      hash = hash * 23 + (this.Acronym != null ? this.Acronym.GetHashCode() : 0);
      hash = hash * 23 + this.ID.GetHashCode();
      hash = hash * 23 + (!string.IsNullOrEmpty(this.Description) ? this.Description.GetHashCode() : 0);
      hash = hash * 23 + this.Type.GetHashCode();
      return hash;
    }

    public string GetTypeAsString()
    {
      return TemplateTypesExtensions.AsString(this.Type);
    }

    public virtual void UpdateDataFromTemplate(TemplateDefinitionBase sourceTemplate, int fromTemplateStructureVersion)
    {
      // Data at or above the current structure version needs no upgrade, and a null source gives
      // nothing to copy.
      if (sourceTemplate == null || fromTemplateStructureVersion >= DefaultTemplateDefinitions.CurrentTemplateStructureVersion)
      {
        return;
      }

      if (fromTemplateStructureVersion >= 0)
      {
        // Acronym and Version are kept from this instance; only ID, description and type come from
        // the source.
        this.ID = sourceTemplate.ID;
        this.Description = sourceTemplate.Description;
        this.Type = sourceTemplate.Type;
      }
    }
  }
}
