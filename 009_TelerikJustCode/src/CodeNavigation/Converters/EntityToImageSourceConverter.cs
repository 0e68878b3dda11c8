/*
 * Binding converter that turns a SourceEntity into its icon image, taking both the kind and the
 * visibility into account. The file name comes from
 * EntityToIconIndexConverter.GetIconNameForSourceEntity, for example "Entity-Method-Private.png"
 * for a private method. JustCodeIcons.GetEntityImageSource then loads the image for that name.
 */
using System;
using System.Windows.Data;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.UserInterface.Icons;

namespace Telerik.JustCode.CodeNavigation.Converters
{
    /// <summary>
    /// Converter between 'SourceEntity' (more precizely EntityKind) and visual 'icon'.
    /// </summary>
    [ValueConversion(typeof(SourceEntity), typeof(string))]
    public class EntityToImageSourceConverter : IValueConverter
    {
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The as cast makes null, and any value of another type, give a null image instead of
            // throwing.
            var entity = value as SourceEntity;

            if (entity == null)
            {
                return null;
            }

            var iconName = EntityToIconIndexConverter.GetIconNameForSourceEntity(entity);
            // A null name means there is no icon for this entity, so the image lookup is skipped.
            if (iconName == null)
            {
                return null;
            }

            return JustCodeIcons.GetEntityImageSource(iconName);
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The binding never writes an image back to the entity.
            return Binding.DoNothing;
        }
    }
}
