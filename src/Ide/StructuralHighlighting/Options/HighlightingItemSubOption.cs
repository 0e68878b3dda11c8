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
