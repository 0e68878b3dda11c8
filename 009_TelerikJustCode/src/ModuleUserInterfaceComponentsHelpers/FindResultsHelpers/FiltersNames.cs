/*
 * Supplies the read/write usage filters for find results, keyed by their display strings, which
 * also serve as the dictionary keys. GetDefaultFilters builds a new dictionary on each call. "All"
 * maps to a null predicate, meaning no filtering. The read and write predicates pass any item that
 * is not line content and test access flags for the rest.
 */
using System;
using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.ComponentModel;

namespace Telerik.JustCode.ModuleUserInterfaceComponentsHelpers.FindResultsHelpers
{
    public static class FiltersNames
    {
        public static string All
        {
            get
            {
                return "Show All Usages";
            }
        }
        public static string ReadOnly
        {
            get
            {
                return "Show Only Read Usages";
            }
        }
        public static string WriteOnly
        {
            get
            {
                return "Show Only Write Usages";
            }
        }

        public static Dictionary<string, Predicate<object>> GetDefaultFilters()
        {
            // A null predicate stands for "no filter", so a caller must check for null before
            // invoking it.
            Predicate<object> all = null;

            Predicate<object> read = item =>
            {
                var node = item as SourceEntityNode;
                if (node == null)
                    return true;
                var entity = node.SourceEntity;
                if (entity == null)
                    return true;
                var lineContentEntity = entity as LineContentSourceEntity;
                // Anything without a LineContentSourceEntity stays visible under this filter, so
                // only line-content entries are ever hidden.
                if (lineContentEntity == null)
                    return true;
                // This is a flag test: with AccessType set to Read|Write, (Read|Write) & Read
                // equals Read, so such a line passes both the read and the write filter.
                return lineContentEntity != null &&
                    (lineContentEntity.AccessType & LineContentAccessType.Read) == LineContentAccessType.Read;
            };

            Predicate<object> write = item =>
            {
                var node = item as SourceEntityNode;
                if (node == null)
                    return true;
                var entity = node.SourceEntity;
                if (entity == null)
                    return true;
                var lineContentEntity = entity as LineContentSourceEntity;
                if (lineContentEntity == null)
                    return true;
                return lineContentEntity != null &&
                    (lineContentEntity.AccessType & LineContentAccessType.Write) == LineContentAccessType.Write;
            };
            // Callers look filters up with these same property strings, so renaming a display text
            // changes the key.
            var filters = new Dictionary<string, Predicate<object>>
                {
                    {All, all},
                    {ReadOnly, read},
                    { WriteOnly, write }
                };

            return filters;
        }
    }
}
