/*
 * Attributes placed on option fields or properties to describe how they are grouped in the
 * settings UI. The page key passed to the base attribute is the parent page key, a slash and the
 * group name. The three-argument constructors reuse the group name as the subgroup. The numeric
 * variant adds range and step values, supplied as named arguments.
 */
using System;
using Telerik.JustCode.Settings.UI;

namespace Telerik.JustCode.CodeStyleSettings.General
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class CodeStyleOptionUIMetadataAttribute : OptionUIMetadataAttribute
    {
        public string GroupName { get; set; }
        public string SubGroupName { get; set; }
        public bool AllowEmptyPreview { get; set; }
        public object UserData { get; set; }

        /// <summary>
        /// For example, ("HtmlCodeStyles", "General", "Attributes") gives the subgroup "General"
        /// and the page key "HtmlCodeStyles/General".
        /// </summary>
        public CodeStyleOptionUIMetadataAttribute(string parentPageKey, string groupName, string name)
            : this(parentPageKey, groupName, groupName, name)
        {
        }

        public CodeStyleOptionUIMetadataAttribute(string parentPageKey, string groupName, string subGroupName, string name)
            : base(parentPageKey + "/" + groupName, name)
        {
            GroupName = groupName;
            SubGroupName = subGroupName;
            // Stays false unless it is set as a named argument, as the HTML exclusions option
            // does.
            AllowEmptyPreview = false;
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class NumericCodeStyleOptionUIMetadataAttribute : CodeStyleOptionUIMetadataAttribute
    {
        /// <summary>
        /// These default to 0 unless they are given as named arguments.
        /// </summary>
        public double MinValue { get; set; }
        public double MaxValue { get; set; }
        public double ChangeStep { get; set; }

        public NumericCodeStyleOptionUIMetadataAttribute(string parentPageKey, string groupName, string name)
            : this(parentPageKey, groupName, groupName, name)
        {
        }

        public NumericCodeStyleOptionUIMetadataAttribute(string parentPageKey, string groupName, string subGroupName, string name)
            : base(parentPageKey, groupName, subGroupName, name)
        {
        }
    }
}
