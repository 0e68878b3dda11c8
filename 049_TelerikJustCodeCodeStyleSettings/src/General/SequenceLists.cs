/*
 * Two static, shared item-group lists for namespace and type level, null until assigned.
 */
using System.Collections.Generic;

namespace Telerik.JustCode.CodeStyleSettings.General
{
    public static class SequenceLists
    {
        public static List<ItemGroup> NamespaceGroups { get; set; }

        public static List<ItemGroup> TypeGroups { get; set; }
    }
}
