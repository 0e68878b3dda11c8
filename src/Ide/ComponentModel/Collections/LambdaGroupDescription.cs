using System;
using System.ComponentModel;
using System.Globalization;

namespace Telerik.JustCode.ComponentModel.Collections
{
    /// <summary>
    /// Groups items of type T by the group name that a function gives for each; a null name puts
    /// the item in no group at that level.
    /// </summary>
    public class LambdaGroupDescription<T> : GroupDescription
    {
        private readonly Func<T, object> groupNameFromItem;

        public LambdaGroupDescription(Func<T, object> groupNameFromItem)
        {
            this.groupNameFromItem = groupNameFromItem;
        }

        public override object GroupNameFromItem(object item, int level, CultureInfo culture)
        {
            return this.groupNameFromItem((T)item);
        }
    }
}
