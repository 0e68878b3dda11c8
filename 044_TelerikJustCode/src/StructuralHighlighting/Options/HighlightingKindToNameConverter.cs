/*
 * Turns a StructuralHighlightingKind into the label shown beside each element in the options list.
 * Eight kinds get a hand-written label, and every other kind falls back to its enum name. It only
 * works one way, because converting back throws.
 */
using Telerik.JustCode.StructuralHighlighting;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Telerik.JustCode.StructuralHighlighting.Options
{
	public class HighlightingKindToNameConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Unboxes the bound value, so anything that is not a StructuralHighlightingKind,
			// including null, throws here instead of producing a label.
			StructuralHighlightingKind highlightingKind = (StructuralHighlightingKind)value;

			switch (highlightingKind)
			{
				case StructuralHighlightingKind.IfElseConnector:
					return "If-Else connection";

				case StructuralHighlightingKind.PropertyGetter:
					return "Property Getter";

				case StructuralHighlightingKind.PropertySetter:
					return "Property Setter";

				case StructuralHighlightingKind.EventAdd:
					return "Event Add";

				case StructuralHighlightingKind.EventRemove:
					return "Event Remove";

				case StructuralHighlightingKind.EventRaise:
					return "Event Raise";

				case StructuralHighlightingKind.XmlElement:
					return "Xml Element";

				case StructuralHighlightingKind.CssRule:
					return "Css Rule";
			}

			return highlightingKind.ToString();
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
