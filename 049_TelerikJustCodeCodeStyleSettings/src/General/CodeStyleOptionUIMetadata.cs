/*
 * Carries the data a settings UI needs to show one code style option: key, display name, group and
 * subgroup, previews for the selected and deselected states, and the option type. Everything
 * except UserData and PageKey is fixed by the constructor. The numeric subclass adds a range and
 * step, which are set after construction.
 */
using System;

namespace Telerik.JustCode.CodeStyleSettings.General
{
    public class CodeStyleOptionUIMetadata
    {
        public CodeStyleOptionKey Key { get; private set; }

        public string Name { get; private set; }

        public string GroupName { get; private set; }

        public string SubGroupName { get; private set; }

        public string SelectedPreview { get; private set; }

        public string DeselectedPreview { get; private set; }

        public Type Type { get; private set; }

        /// <summary>
        /// Unlike the constructor-set members, UserData and PageKey have public setters, so they
        /// can be filled in after the object is built.
        /// </summary>
        public object UserData { get; set; }

        public string PageKey { get; set; }

        public CodeStyleOptionUIMetadata(CodeStyleOptionKey key, string name, string groupName, string subGroupName, string selectedPreview, string deselectedPreview, Type type)
        {
            Key = key;
            Name = name;
            GroupName = groupName;
            SubGroupName = subGroupName;
            SelectedPreview = selectedPreview;
            DeselectedPreview = deselectedPreview;
            Type = type;
        }
    }

    public class NumericCodeStyleOptionUIMetadata : CodeStyleOptionUIMetadata
    {
        /// <summary>
        /// These keep their default of 0 unless set, so a range of 0 to 0 with a step of 0 means
        /// they were never filled in.
        /// </summary>
        public double MinValue { get; set; }
        public double MaxValue { get; set; }
        public double ChangeStep { get; set; }

        public NumericCodeStyleOptionUIMetadata(CodeStyleOptionKey key, string name, string groupName, string subGroupName, string selectedPreview, string deselectedPreview, Type type)
            : base(key, name, groupName, subGroupName, selectedPreview, deselectedPreview, type)
        {
        }
    }
}
