/*
 * Wraps a MEF catalog and drops parts whose VisualStudioTargetVersion metadata does not include
 * the running IDE. The IDE major version is mapped once, in the constructor, to a single bit, and
 * each part's metadata is read as a set of such bits. Parts without that metadata are always kept.
 * Change subscriptions are passed to the inner catalog when it supports them.
 */
using System;
using System.Linq.Expressions;
using System.Linq;
using System.ComponentModel.Composition.Primitives;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;

namespace Telerik.JustCode.ModuleFactory
{
    using Telerik.JustCode.Services;

    /// <summary>
    /// Filters catalog part resources.
    /// </summary>
    public class VisualStudioVersionFilteringCatalog : ComposablePartCatalog, INotifyComposablePartCatalogChanged
    {
        private readonly INotifyComposablePartCatalogChanged innerNotifyChange;
        private readonly IQueryable<ComposablePartDefinition> partsQuery;

        public VisualStudioVersionFilteringCatalog(ComposablePartCatalog inner)
        {
            innerNotifyChange = inner as INotifyComposablePartCatalogChanged;

            // Read once at construction, so the filter keeps using the IDE version that was
            // current when the catalog was made.
            int version = GetVersion();

            Expression<Func<ComposablePartDefinition, bool>> partsFilter =
                part => this.FilterByVersion(part, version);

            partsQuery = inner.Parts.Where(partsFilter);
        }

        /// <summary>
        /// Maps major version 10 to bit 1, version 11 to bit 2 and any other value to bit 4, so
        /// every other version shares one bit.
        /// </summary>
        private int GetVersion()
        {
            if (JCEnvironment.VisualStudioVersion.MajorVersion == 10)
            {
                return 1;
            }
            else if (JCEnvironment.VisualStudioVersion.MajorVersion == 11)
            {
                return 2;
            }

            return 4;
        }

        /// <summary>
        /// Parts missing the key, or with a null value, pass. Otherwise the value must be a boxed
        /// int, or the cast throws.
        /// </summary>
        private bool FilterByVersion(ComposablePartDefinition partDefinition, int version)
        {
            if (partDefinition.Metadata.ContainsKey("VisualStudioTargetVersion"))
            {
                var value = partDefinition.Metadata["VisualStudioTargetVersion"];

                if (value != null)
                {
                    return IsSupportedVersion((int)value, version);
                }
            }

            return true;
        }

        /// <summary>
        /// Example: supportedVersions 5 with version 4 gives 5 &amp; 4 = 4, so the part is
        /// supported; with version 2 it gives 0, so it is not.
        /// </summary>
        private static bool IsSupportedVersion(int supportedVersions, int version)
        {
            // we use bitwise AND to extract each flag
            return (supportedVersions & version) == version;
        }

        public override IQueryable<ComposablePartDefinition> Parts
        {
            get
            {
                return this.partsQuery;
            }
        }

        /// <summary>
        /// Subscriptions go straight to the inner catalog, so change notifications are not filtered
        /// by version.
        /// </summary>
        public event System.EventHandler<ComposablePartCatalogChangeEventArgs> Changed
        {
            add
            {
                if (this.innerNotifyChange != null)
                    this.innerNotifyChange.Changed += value;
            }
            remove
            {
                if (this.innerNotifyChange != null)
                    this.innerNotifyChange.Changed -= value;
            }
        }

        public event EventHandler<ComposablePartCatalogChangeEventArgs> Changing
        {
            add
            {
                if (this.innerNotifyChange != null)
                    this.innerNotifyChange.Changing += value;
            }
            remove
            {
                if (this.innerNotifyChange != null)
                    this.innerNotifyChange.Changing -= value;
            }
        }
    }
}
