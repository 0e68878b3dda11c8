/*
 * Stand-in for the IDE's settings export and import (the IDE is not available here): a category of
 * settings, its values by name and its subcategories, as VsSettingsManager keeps, writes and reads
 * them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Telerik.JustCode.Services
{
    public class VsSettingsTree : IVsSettingsTree
    {
        private readonly List<VsSettingsTree> childTrees = new List<VsSettingsTree>();
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public VsSettingsTree(string registeredName, string package, string displayName)
        {
            this.RegisteredName = registeredName;
            this.Package = package ?? string.Empty;
            this.DisplayName = displayName;
            this.IsVisible = true;
            this.IsEnabled = true;
        }

        public string RegisteredName { get; private set; }

        public string Package { get; private set; }

        public string DisplayName { get; private set; }

        public string Description { get; set; }

        public bool IsVisible { get; set; }

        public bool HasSecurityRisk { get; set; }

        public bool IsEnabled { get; set; }

        public IDictionary<string, string> Values
        {
            get { return this.values; }
        }

        public IList<VsSettingsTree> Children
        {
            get { return this.childTrees; }
        }

        public IEnumerable<IVsSettingsTree> ChildTrees
        {
            get { return this.childTrees; }
        }

        public IVsSettingsTree DisableChildrenWithSecurityRisk()
        {
            if (this.HasSecurityRisk)
            {
                this.IsEnabled = false;
            }

            foreach (var child in this.childTrees)
            {
                child.DisableChildrenWithSecurityRisk();
            }

            return this;
        }

        public VsSettingsTree FindChild(string registeredName, string package)
        {
            return this.childTrees.FirstOrDefault(c => c.RegisteredName == registeredName && c.Package == (package ?? string.Empty));
        }

        /// <summary>
        /// The category with its values and subcategories; with enabledOnly, null for a disabled
        /// category and no disabled subcategories.
        /// </summary>
        internal XElement ToXml(bool enabledOnly)
        {
            if (enabledOnly && !this.IsEnabled)
            {
                return null;
            }

            return new XElement("Category",
                new XAttribute("RegisteredName", this.RegisteredName),
                new XAttribute("Package", this.Package),
                new XAttribute("DisplayName", this.DisplayName ?? string.Empty),
                new XAttribute("Description", this.Description ?? string.Empty),
                new XAttribute("IsVisible", this.IsVisible),
                new XAttribute("HasSecurityRisk", this.HasSecurityRisk),
                this.values.Select(v => new XElement("PropertyValue", new XAttribute("name", v.Key), v.Value)),
                this.childTrees.Select(c => c.ToXml(enabledOnly)));
        }

        internal static VsSettingsTree FromXml(XElement element)
        {
            var tree = new VsSettingsTree((string)element.Attribute("RegisteredName"), (string)element.Attribute("Package"), (string)element.Attribute("DisplayName"))
            {
                Description = (string)element.Attribute("Description"),
                IsVisible = (bool?)element.Attribute("IsVisible") ?? true,
                HasSecurityRisk = (bool?)element.Attribute("HasSecurityRisk") ?? false,
            };

            foreach (var value in element.Elements("PropertyValue"))
            {
                tree.values[(string)value.Attribute("name")] = value.Value;
            }

            foreach (var child in element.Elements("Category"))
            {
                tree.childTrees.Add(FromXml(child));
            }

            return tree;
        }
    }
}
