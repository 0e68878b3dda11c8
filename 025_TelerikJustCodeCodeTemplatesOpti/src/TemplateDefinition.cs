/*
 * Represents a text template together with the scopes it is available in, built on the shared
 * members of TemplateDefinitionBase. Most constructors pass down to the last one, filling missing
 * arguments with Guid.Empty (replaced by a new ID in the base), version 0 and an empty
 * availability list. Equality goes through EqualsAllMembers, where the requested structure version
 * decides whether availability is compared. UpdateDataFromTemplate takes base data and
 * availability from a source template.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Telerik.JustCode.CodeTemplates.Options
{
  [DataContract]
  public class TemplateDefinition : TemplateDefinitionBase, IEquatable<TemplateDefinition>
  {
    public TemplateDefinition()
      : this(string.Empty)
    {
    }

    public TemplateDefinition(string text)
      : this(text, null, Guid.Empty, null, TemplateTypes.None, 0, null)
    {
    }

    public TemplateDefinition(string text, TemplateAcronym acronym)
      : this(text, acronym, Guid.Empty, null, TemplateTypes.None, 0, null)
    {
    }

    public TemplateDefinition(string text, TemplateAcronym acronym, Guid id)
      : this(text, acronym, id, null, TemplateTypes.None, 0, null)
    {
    }

    public TemplateDefinition(string text, TemplateAcronym acronym, Guid id, string description, TemplateTypes type)
      : this(text, acronym, id, description, type, 0, null)
    {
    }

    public TemplateDefinition(string text, TemplateAcronym acronym, Guid id, string description, TemplateTypes type, int version)
      : this(text, acronym, id, description, type, version, null)
    {
    }

    public TemplateDefinition(string text, TemplateAcronym acronym, Guid id, string description, TemplateTypes type, params TemplateScope[] availability)
      : this(text, acronym, id, description, type, 0, availability)
    {
    }

    // The priority is not kept: nothing reads it.
    public TemplateDefinition(string text, TemplateAcronym acronym, Guid id, string description, TemplateTypes type, TemplatePriorities priority, TemplateScope availability)
      : this(text, acronym, id, description, type, 0, new[] { availability })
    {
    }

    public TemplateDefinition(string text, TemplateAcronym acronym, Guid id, string description, TemplateTypes type, int version, IEnumerable<TemplateScope> availability)
      : base(acronym, id, description, type, version)
    {
      this.Text = text;
      // The scopes are copied into a new list, and null gives an empty list.
      this.Availability = availability != null ? availability.ToList() : new List<TemplateScope>();
    }

    [DataMember]
    public string Text { get; set; }

    [DataMember]
    public List<TemplateScope> Availability { get; set; }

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

      // The base result is kept and combined below. A value of another TemplateDefinitionBase
      // subtype is compared on base members only.
      bool baseEquals = base.EqualsAllMembers(value, templateDefinitionVersion);
      if (value is TemplateDefinition)
      {
        var templateDefinition = value as TemplateDefinition;
        var availabilityEqual = true;
        // Availability counts only from structure version 1 upward, so at version 0 two templates
        // that differ only in scopes are equal. When it is compared, order is ignored: the counts
        // must match and each scope of this list must be found in the other.
        if (templateDefinitionVersion > 0)
        {
          availabilityEqual = Availability.Count == templateDefinition.Availability.Count
                              && !Availability.Except(templateDefinition.Availability).Any();
        }
        // Text is compared with plain ==, so null and empty text differ here, unlike the
        // description comparison in the base.
        return baseEquals 
               && availabilityEqual 
               && (Text == templateDefinition.Text);
      }

      return baseEquals;
    }

    public bool Equals(TemplateDefinition value)
    {
      return this.EqualsAllMembers(value, DefaultTemplateDefinitions.CurrentTemplateStructureVersion);
    }

    public override bool Equals(object obj)
    {
      var templateDefinition = obj as TemplateDefinition;
      if (templateDefinition == null)
      {
        return false;
      }

      return this.Equals(templateDefinition);
    }

    public override int GetHashCode()
    {
      int result = base.GetHashCode();
      // The text, then each scope, multiplies the running hash by 23 plus its own hash, so the
      // order of the scopes does not change the product.
      result *= 23 + (!string.IsNullOrEmpty(this.Text) ? this.Text.GetHashCode() : 0);
      if (Availability != null)
      {
        foreach (var item in Availability)
        {
          result *= 23 + item.GetHashCode();
        }
      }

      return result;
    }

    public override void UpdateDataFromTemplate(TemplateDefinitionBase sourceTemplate, int fromTemplateStructureVersion)
    {
      // The base call applies its own null and version guard. The availability copy below has
      // separate conditions: a non-negative version and a TemplateDefinition source with a
      // non-null list.
      base.UpdateDataFromTemplate(sourceTemplate, fromTemplateStructureVersion);
      
      var templateDefinition = sourceTemplate as TemplateDefinition;
      if (fromTemplateStructureVersion >= 0 && templateDefinition != null && templateDefinition.Availability != null)
      {
        // Each scope is rebuilt through the TemplateScope constructor into a new list. Text is not
        // taken from the source.
        this.Availability = new List<TemplateScope>(templateDefinition.Availability.Select(x => new TemplateScope(x)));
      }
    }
  }
}
