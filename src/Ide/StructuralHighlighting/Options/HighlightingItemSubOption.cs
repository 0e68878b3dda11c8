using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.StructuralHighlighting.Options
{
    /// <summary>
    /// The setting of one highlighting item.
    /// </summary>
    public class HighlightingItemSubOption : StringBasedSettingsOption<HighlightingItem>
    {
        public HighlightingItemSubOption()
        {
        }

        public HighlightingItemSubOption(HighlightingItem item)
            : base(item)
        {
        }

        /// <summary>
        /// A copy with its own item: the options page changes the item in place.
        /// </summary>
        public override object DeepClone()
        {
            return new HighlightingItemSubOption(HighlightingItem.FromString(this.Value.ToString())) { IsModified = this.IsModified };
        }

        protected override string GetStringForValue(HighlightingItem value)
        {
            return value.ToString();
        }

        protected override HighlightingItem GetValueForString(string stringRep)
        {
            return HighlightingItem.FromString(stringRep);
        }
    }
}
