using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.ExtensibilityHosting;
using Telerik.JustCode.Common;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.VS10SpecificIntegration.Extensibility
{
    /// <summary>
    /// Adapts the <see cref="ComponentModelHost"/> to <see cref="VsComponentModelHostBase"/>.
    /// </summary>
    internal class ComponentModelHostAdapter : VsComponentModelHostBase
    {
        private readonly ComponentModelHost host;

        /// <summary>
        /// Initializes a new instance of the <see cref="ComponentModelHostAdapter"/> class.
        /// </summary>
        /// <param name="host">The host.</param>
        public ComponentModelHostAdapter(ComponentModelHost host)
        {
            this.host = host;
        }

        /// <summary>
        /// Gets a list of component assemblies.
        /// </summary>
        public override IEnumerable<string> ComponentAssemblies
        {
            get { return this.host.ComponentAssemblies; }
        }

        /// <summary>
        /// Gets a path to a folder for storing catalog cache.
        /// </summary>
        public override string CatalogCacheFolder
        {
            get { return this.host.CatalogCacheFolder; }
        }

        /// <summary>
        /// Reports an issue in the host.
        /// </summary>
        public override void ReportIssue(VsComponentModelHostBaseIssueType type, string description, string path)
        {
            if (type == VsComponentModelHostBaseIssueType.CatalogCacheError && this.ShouldLogError(description))
            {
                Logger.LogError("Reported issue from ComponentModelHostAdapter. Description: {0}. Path: {1}", description, path);
            }
        }

        private bool ShouldLogError(string description)
        {
            return !description.StartsWith("The process cannot access the file") && description.IndexOf(@"mefcache\10.0\Microsoft.VisualStudio.Default.cache", StringComparison.OrdinalIgnoreCase) != -1;
        }
    }
}
