/*
 * Maps ItemGroup values to and from strings for the StringProjectionList base. Each group becomes
 * its ToString text and comes back through ItemGroup.FromString, so a change to either format
 * needs the same change in the other.
 */
using System.Collections.Generic;
using Telerik.JustCode.Settings.Collections;
using Telerik.JustCode.CodeStyleSettings.General;

namespace Telerik.JustCode.CodeStyleSettings.CSharp
{
    public class ItemGroupList : StringProjectionList<ItemGroup>
    {
        public ItemGroupList()
            : base()
        {
        }

        public ItemGroupList(IEnumerable<ItemGroup> collection)
            : base(collection)
        {
        }

        protected override string GetStringForValue(ItemGroup value)
        {
            return value.ToString();
        }

        protected override ItemGroup GetValueForString(string stringRep)
        {
            return ItemGroup.FromString(stringRep);
        }
    }
}
