/*
 * Binding converter that turns a SourceEntityKind value into an icon image.
 * EntityKindToIconIndexConverter.GetIconNameForSourceEntityKind maps the kind to an icon file
 * name, and JustCodeIcons.GetEntityImageSource looks that name up. Unlike
 * EntityToImageSourceConverter, no access modifier takes part, so every entity of one kind gets
 * the same icon.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.UserInterface.Icons;

namespace Telerik.JustCode.CodeNavigation.Converters
{
    /// <summary>
    /// Converter between 'SourceEntityKind' and visual 'icon'.
    /// </summary>
    [ValueConversion(typeof(SourceEntityKind), typeof(string))]
    public class EntityKindToImageSourceConverter : IValueConverter
    {
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing needs an actual SourceEntityKind: a null value throws
            // NullReferenceException and any other type throws InvalidCastException.
            var entityKind = (SourceEntityKind)value;

            var iconName = EntityKindToIconIndexConverter.GetIconNameForSourceEntityKind(entityKind);
            // A kind with no icon name gives a null image, which leaves the bound image empty.
            if (iconName == null)
            {
                return null;
            }

            ImageSource imageSource = JustCodeIcons.GetEntityImageSource(iconName);
            return imageSource;
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding.DoNothing tells the binding engine to leave the source value unchanged.
            return Binding.DoNothing;
        }
    }
}
