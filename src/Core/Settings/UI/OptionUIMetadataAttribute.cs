using System;

namespace Telerik.JustCode.Settings.UI
{
    /// <summary>
    /// Names the options page that shows a settings member, and its text there.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public class OptionUIMetadataAttribute : Attribute
    {
        public OptionUIMetadataAttribute(string pageKey)
            : this(pageKey, null)
        {
        }

        public OptionUIMetadataAttribute(string pageKey, string name)
        {
            this.PageKey = pageKey;
            this.Name = name;
        }

        public string PageKey { get; private set; }

        public string Name { get; private set; }
    }
}
