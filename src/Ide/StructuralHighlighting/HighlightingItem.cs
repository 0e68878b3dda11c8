using System;
using System.Windows.Media;

namespace Telerik.JustCode.StructuralHighlighting
{
    /// <summary>
    /// How one kind of code element is highlighted. Its text form, one line, is
    /// "Name,#AARRGGBB,IsEnabled,HasCustomColor"; two items are equal when their text forms are.
    /// </summary>
    public class HighlightingItem
    {
        public StructuralHighlightingKind Name { get; set; }

        public Color Color { get; set; }

        public bool IsEnabled { get; set; }

        public bool HasCustomColor { get; set; }

        /// <summary>
        /// The item of the text form; null when the text is not one.
        /// </summary>
        public static HighlightingItem FromString(string text)
        {
            string[] parts = text.Split(',');
            StructuralHighlightingKind name;
            bool isEnabled, hasCustomColor;
            if (parts.Length != 4 || !Enum.TryParse(parts[0], out name) || !bool.TryParse(parts[2], out isEnabled) || !bool.TryParse(parts[3], out hasCustomColor))
            {
                return null;
            }

            try
            {
                return new HighlightingItem { Name = name, Color = (Color)ColorConverter.ConvertFromString(parts[1]), IsEnabled = isEnabled, HasCustomColor = hasCustomColor };
            }
            catch (FormatException)
            {
                return null;
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as HighlightingItem;
            return other != null && this.ToString() == other.ToString();
        }

        public override int GetHashCode()
        {
            return this.ToString().GetHashCode();
        }

        public override string ToString()
        {
            return string.Join(",", this.Name, this.Color, this.IsEnabled, this.HasCustomColor);
        }
    }
}
