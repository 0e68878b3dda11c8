/*
 * Stand-in for the IDE's settings export and import (the IDE is not available here). It keeps "the
 * IDE's settings" as a tree of categories in the file IdeSettings.vssettings of the program's roaming
 * folder, exports the enabled categories of a tree as XML, reads such XML back into a tree and
 * imports a tree's enabled categories into the kept settings, giving them a new timestamp.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Xml.Linq;
using Telerik.JustCode.Common;

namespace Telerik.JustCode.Services
{
    [Export(typeof(IVsSettingsManager))]
    public class VsSettingsManager : IVsSettingsManager
    {
        private const string SettingsFileName = "IdeSettings.vssettings";
        private const string RootName = "AllSettings";

        private readonly object sync = new object();

        private static string SettingsFilePath
        {
            get { return Path.Combine(JustCodeConfig.JustCodeRoamingUserDirectory, SettingsFileName); }
        }

        public Guid SettingsTimestamp
        {
            get
            {
                lock (this.sync)
                {
                    return File.Exists(SettingsFilePath) ? (Guid)XDocument.Load(SettingsFilePath).Root.Attribute("Timestamp") : Guid.Empty;
                }
            }
        }

        public IVsSettingsTree GetSettingsForExport()
        {
            lock (this.sync)
            {
                return File.Exists(SettingsFilePath) ? Read(XDocument.Load(SettingsFilePath)) : new VsSettingsTree(RootName, null, "All Settings");
            }
        }

        public Stream GetSettingsStream(IVsSettingsTree settingsTree)
        {
            var stream = new MemoryStream();
            Write(AsTree(settingsTree), this.SettingsTimestamp, true).Save(stream);
            stream.Position = 0;
            return stream;
        }

        public IVsSettingsTree GetSettingsFromStream(Stream stream)
        {
            return Read(XDocument.Load(stream));
        }

        public ISettingsImportExportInformation ImportSettings(IVsSettingsTree settingsTree)
        {
            var information = new SettingsImportExportInformation();
            lock (this.sync)
            {
                var current = (VsSettingsTree)this.GetSettingsForExport();
                var imported = AsTree(settingsTree);
                if (imported.IsEnabled)
                {
                    Merge(imported, current, information);
                }
                Directory.CreateDirectory(Path.GetDirectoryName(SettingsFilePath));
                Write(current, Guid.NewGuid(), false).Save(SettingsFilePath);
            }

            return information;
        }

        private static void Merge(VsSettingsTree imported, VsSettingsTree current, SettingsImportExportInformation information)
        {
            foreach (var value in imported.Values)
            {
                current.Values[value.Key] = value.Value;
            }

            foreach (var child in imported.Children)
            {
                if (!child.IsEnabled)
                {
                    if (child.HasSecurityRisk)
                    {
                        information.Add(ErrorType.Warning, string.Format("'{0}' was not imported: importing it is a security risk.", child.DisplayName));
                    }

                    continue;
                }

                var match = current.FindChild(child.RegisteredName, child.Package);
                if (match == null)
                {
                    match = new VsSettingsTree(child.RegisteredName, child.Package, child.DisplayName)
                    {
                        Description = child.Description,
                        IsVisible = child.IsVisible,
                        HasSecurityRisk = child.HasSecurityRisk,
                    };
                    current.Children.Add(match);
                }

                Merge(child, match, information);
            }
        }

        private static VsSettingsTree AsTree(IVsSettingsTree settingsTree)
        {
            var tree = settingsTree as VsSettingsTree;
            if (tree == null)
            {
                throw new ArgumentException("Only settings trees made by this settings manager can be exported or imported.", "settingsTree");
            }

            return tree;
        }

        private static XDocument Write(VsSettingsTree tree, Guid timestamp, bool enabledOnly)
        {
            return new XDocument(new XElement("UserSettings", new XAttribute("Timestamp", timestamp), tree.ToXml(enabledOnly)));
        }

        private static VsSettingsTree Read(XDocument document)
        {
            var category = document.Root.Element("Category");
            return category != null ? VsSettingsTree.FromXml(category) : new VsSettingsTree(RootName, null, "All Settings");
        }
    }
}
