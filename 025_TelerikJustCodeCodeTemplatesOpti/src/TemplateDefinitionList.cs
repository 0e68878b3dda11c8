/*
 * Keeps a list of templates together with a structure version and a definitions version, and
 * implements the settings diff and merge strategy for it. DiffWith and MergeWith both hand off to
 * SetDifferingValues. That method pairs the items of two lists by ID and passes each pair to
 * SettingsDifferMerger. What happens to unpaired items depends on whether it is diffing or
 * merging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Core;

namespace Telerik.JustCode.CodeTemplates.Options
{
  public class TemplateDefinitionList<T> : List<T>, ICustomDiffMergeStrategy where T : TemplateDefinitionBase
  {
    private int currentTemplateStructureVersion = DefaultTemplateDefinitions.CurrentTemplateStructureVersion;

    private int currentTemplateDefinitionsVersion;

    public TemplateDefinitionList()
      : this(DefaultTemplateDefinitions.CurrentTemplateStructureVersion, 0)
    {
    }

    public TemplateDefinitionList(int templateStructureVersion)
      : this(templateStructureVersion, 0)
    {
    }

    public TemplateDefinitionList(int templateStructureVersion, int templateDefinitionsVersion)
    {
      this.currentTemplateStructureVersion = templateStructureVersion;
      this.currentTemplateDefinitionsVersion = templateDefinitionsVersion;
    }

    /// <summary>
    /// Items are added, but both versions keep their initial values: the structure version from
    /// DefaultTemplateDefinitions and a definitions version of 0.
    /// </summary>
    public TemplateDefinitionList(IEnumerable<T> items)
      : base(items)
    {
    }

    public int CurrentTemplateStructureVersion
    {
      get { return this.currentTemplateStructureVersion; }
      set { this.currentTemplateStructureVersion = value; }
    }

    public int CurrentTemplateDefinitionsVersion
    {
      get
      {
        if (this.Count > 0)
        {
          // Reports the larger of the stored value and the highest item Version. For a stored 2
          // and items at versions 1 and 3, the result is 3.
          return Math.Max(this.Max(x => x.Version), this.currentTemplateDefinitionsVersion);
        }
        return this.currentTemplateDefinitionsVersion;
      }

      set { this.currentTemplateDefinitionsVersion = value; }
    }

    private static void SetDifferingValues(TemplateDefinitionList<T> firstList, TemplateDefinitionList<T> secondList, TemplateDefinitionList<T> result, bool diff)
    {
      // This is a copy of the first list, so removing paired items below leaves the caller's list
      // intact. Whatever remains after the loop had no partner in the second list.
      var otherChanges = new TemplateDefinitionList<T>(firstList);

      foreach (var item in secondList)
      {
        // Pairing is by ID only. When IDs repeat, the first remaining match is used and then
        // removed.
        int idx = otherChanges.FindIndex(i => i.ID.Equals(item.ID));
        if (idx == -1)
        {
          // In both modes, an item with no counterpart is added as a deep clone.
          result.Add(SettingsDifferMerger.DeepClone<T>(item));
          continue;
        }

        T newItem;
        if (diff)
        {
          newItem = (T)SettingsDifferMerger.Diff(item, otherChanges[idx]);
        }
        else
        {
          newItem = (T)SettingsDifferMerger.Merge(otherChanges[idx], item);
        }

        // When diffing, a null result means no difference and the pair is dropped. When merging, a
        // null result falls back to a clone of the second list's item.
        if (newItem != null)
        {
          result.Add(newItem);
        }
        else if (!diff)
        {
          result.Add(SettingsDifferMerger.DeepClone<T>(item));
        }

        otherChanges.RemoveAt(idx);
      }

      if (diff)
      {
        // When diffing, items found only in the original list are appended as they are, without
        // cloning.
        result.AddRange(otherChanges);
      }
      else if (otherChanges.Count > 0)
      {
        // When merging, an item found only in this list is kept only if its Version exceeds the
        // other list's definitions version. For example, with that version at 3, an item at
        // version 4 is kept and one at version 3 is dropped.
        var secondListCurrentVersion = secondList.CurrentTemplateDefinitionsVersion;
        var dirtyItems = otherChanges.Where(x => x.Version > secondListCurrentVersion);
        result.AddRange(dirtyItems.Select(x => SettingsDifferMerger.DeepClone<T>(x)));
      }
    }

    #region ICustomDiffMergeStrategy Members

    object ICustomDiffMergeStrategy.DiffWith(object originalObject)
    {
      var original = (TemplateDefinitionList<T>)originalObject;
      var result = new TemplateDefinitionList<T>();

      TemplateDefinitionList<T>.SetDifferingValues(original, this, result, true);

      // An empty result is reported as null, meaning there are no differences.
      if (result.Count <= 0)
      {
        return null;
      }

      return result;
    }

    object ICustomDiffMergeStrategy.MergeWith(object otherObject)
    {
      // The result keeps this list's structure version and its definitions version as computed
      // from its items.
      var result = new TemplateDefinitionList<T>(this.CurrentTemplateStructureVersion, this.CurrentTemplateDefinitionsVersion);
      if (otherObject != null)
      {
        var diff = (TemplateDefinitionList<T>)otherObject;
        TemplateDefinitionList<T>.SetDifferingValues(this, diff, result, false);
      }
      else
      {
        // With nothing to merge, the result holds the same item instances as this list, not
        // clones.
        result.AddRange(this);
      }

      return result;
    }

    #endregion
  }
}
