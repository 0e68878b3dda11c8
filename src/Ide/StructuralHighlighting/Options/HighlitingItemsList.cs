using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.StructuralHighlighting.Options
{
    /// <summary>
    /// The settings of all highlighting items, stored one item a line.
    /// </summary>
    public class HighlitingItemsList : StringBasedSettingsOption<List<HighlightingItemSubOption>>
    {
        public HighlitingItemsList()
            : base(new List<HighlightingItemSubOption>())
        {
        }

        public HighlitingItemsList(IEnumerable<HighlightingItemSubOption> items)
            : base(items.ToList())
        {
        }

        /// <summary>
        /// A copy with copies of the items, so that the options dialog edits its own.
        /// </summary>
        public override object DeepClone()
        {
            return new HighlitingItemsList(this.Value.Select(item => (HighlightingItemSubOption)item.DeepClone())) { IsModified = this.IsModified };
        }

        protected override string GetStringForValue(List<HighlightingItemSubOption> value)
        {
            return string.Join(Environment.NewLine, value.Select(item => item.ToString()));
        }

        protected override List<HighlightingItemSubOption> GetValueForString(string stringRep)
        {
            return stringRep.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries)
                .Select(line => HighlightingItem.FromString(line.Trim()))
                .Where(item => item != null)
                .Select(item => new HighlightingItemSubOption(item))
                .ToList();
        }
    }
}
