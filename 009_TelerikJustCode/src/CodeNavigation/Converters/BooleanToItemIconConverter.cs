/*
 * Binding converter that picks a tree icon from a flag. True gives the project image and false
 * gives the folder image, both taken from JustCodeIcons. The conversion runs one way only:
 * ConvertBack returns null and changes nothing.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Telerik.JustCode.UserInterface.Icons;

namespace Telerik.JustCode.CodeNavigation.Converters
{
    /// <summary>
    /// Converter between 'bool' and visual 'icon'. Depends on the provided bool value the icon will be returned.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(ImageSource))]
    public class BooleanToItemIconConverter : IValueConverter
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
            // The value is unboxed directly, so a null value throws NullReferenceException and a
            // value of another type throws InvalidCastException; neither falls back to one of the
            // two icons.
            if ((bool)value)
            {
                return JustCodeIcons.ProjectImageSource;
            }
            else
            {
                return JustCodeIcons.FolderImageSource;
            }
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
            // should never be called - because it's not TwoWay binding
            return null;
        }
    }
}
