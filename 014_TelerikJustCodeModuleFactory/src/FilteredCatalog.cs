/*
 * Wraps a MEF catalog and exposes only the part definitions that pass a filter, while change
 * subscriptions go to the wrapped catalog when it supports them. The filter is applied through a
 * deferred LINQ query over the inner parts, so it runs again each time Parts is enumerated. The
 * static filters read an integer flag set from the metadata key JustCodeCreationTimeMetadata and
 * test single bits with HasFlag.
 */
using System;
using System.Linq.Expressions;
using System.Linq;
using System.ComponentModel.Composition.Primitives;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;

namespace Telerik.JustCode.ModuleFactory
{
    /// <summary>
    /// Filters catalog part resources.
    /// </summary>
    public class FilteredCatalog : ComposablePartCatalog, INotifyComposablePartCatalogChanged
    {
        /// <summary>
        /// Null when the inner catalog does not raise change events; the event accessors then
        /// ignore all subscriptions.
        /// </summary>
        private readonly INotifyComposablePartCatalogChanged innerNotifyChange;
        private readonly IQueryable<ComposablePartDefinition> partsQuery;

        public FilteredCatalog(ComposablePartCatalog inner, Func<ComposablePartDefinition, bool> filter)
        {
            innerNotifyChange = inner as INotifyComposablePartCatalogChanged;

            // Queryable.Where takes an expression, so the delegate is wrapped in one that simply
            // calls it.
            Expression<Func<ComposablePartDefinition, bool>> partsFilter =
                p => filter(p);

            partsQuery = inner.Parts.Where(partsFilter);
        }

        public override IQueryable<ComposablePartDefinition> Parts
        {
            get
            {
                return partsQuery;
            }
        }

        /// <summary>
        /// Handlers are attached directly to the inner catalog, so the notifications they receive
        /// are not filtered.
        /// </summary>
        public event System.EventHandler<ComposablePartCatalogChangeEventArgs> Changed
        {
            add
            {
                if (innerNotifyChange != null)
                    innerNotifyChange.Changed += value;
            }
            remove
            {
                if (innerNotifyChange != null)
                    innerNotifyChange.Changed -= value;
            }
        }

        public event EventHandler<ComposablePartCatalogChangeEventArgs> Changing
        {
            add
            {
                if (innerNotifyChange != null)
                    innerNotifyChange.Changing += value;
            }
            remove
            {
                if (innerNotifyChange != null)
                    innerNotifyChange.Changing -= value;
            }
        }

        /// <summary>
        /// True only when the metadata value has bit 2 set; parts without the key, or with a null
        /// value, are excluded. The value must be a boxed int, or the cast throws
        /// InvalidCastException. Example: 6 &amp; 2 == 2, so a part with value 6 passes.
        /// </summary>
        public static bool SolutionOpenFilter(ComposablePartDefinition partDefinition)
        {
            if (partDefinition.Metadata.ContainsKey("JustCodeCreationTimeMetadata"))
            {
                var value = partDefinition.Metadata["JustCodeCreationTimeMetadata"];

                if (value != null)
                {
                    return HasFlag((int)value, 2);
                }
            }

            return false;
        }

        /// <summary>
        /// The exact complement of SolutionOpenFilter. Parts without the key or with a null value
        /// are included, so a value of 6 is excluded and 4 is included.
        /// </summary>
        public static bool AllExceptSolutionOpenFilter(ComposablePartDefinition partDefinition)
        {
            if (partDefinition.Metadata.ContainsKey("JustCodeCreationTimeMetadata"))
            {
                var value = partDefinition.Metadata["JustCodeCreationTimeMetadata"];

                if (value != null)
                {
                    return !HasFlag((int)value, 2);
                }
            }

            return true;
        }

        /// <summary>
        /// The same checks as SolutionOpenFilter, but for bit 4. A value of 6 passes; a value of 2
        /// does not.
        /// </summary>
        public static bool JustCodeDisabledFilter(ComposablePartDefinition partDefinition)
        {
            if (partDefinition.Metadata.ContainsKey("JustCodeCreationTimeMetadata"))
            {
                var value = partDefinition.Metadata["JustCodeCreationTimeMetadata"];

                if (value != null)
                {
                    return HasFlag((int)value, 4);
                }
            }

            return false;
        }

        /// <summary>
        /// True when every bit of flag is also set in item. A flag of 0 always gives true.
        /// </summary>
        public static bool HasFlag(int item, int flag)
        {
            return ((item & flag) == flag);
        }
    }
}
