/*
 * Builds icon names for code entities from their kind and visibility. GetEntityKindName gives the
 * kind part and CreateEntityAccessModifier an optional suffix. GetIconNameForSourceEntity wraps
 * the joined string as a bare file name, "Entity-{name}.png". GetIconResourceForSourceEntity wraps
 * it as a component resource path, which is what Convert returns. EntityToImageSourceConverter
 * reuses the bare-name form.
 */
using System;
using System.Windows.Data;
using Telerik.JustCode.Common;
using Telerik.JustCode.UserInterface.Icons;
using Telerik.JustCode.CommonLanguageModel.Data;

namespace Telerik.JustCode.CodeNavigation.Converters
{
    /// <summary>
    /// Converter between 'SourceEntity' (more precizely EntityKind) and visual 'iconIndex'.
    /// </summary>
    [ValueConversion(typeof(SourceEntity), typeof(string))]
    public class EntityToIconIndexConverter : IValueConverter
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
            // Null and non-entity values give null, leaving the binding target empty.
            var entity = value as SourceEntity;

            if (entity == null)
            {
                return null;
            }

            return GetIconResourceForSourceEntity(entity);
        }

        /// <summary>
        /// Gets the icon resource for source entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <returns>the path to the icon</returns>
        public static string GetIconResourceForSourceEntity(SourceEntity entity)
        {
            // Example: a public class gives "Class" plus an empty suffix, so the returned path
            // ends in "Icons/Entity-Class.png".
            return GetEntityKindName(entity.Kind) == null ? null : CreateResourcePath(GetEntityKindName(entity.Kind) + CreateEntityAccessModifier(entity));
        }

        /// <summary>
        /// Gets the name of the icon for source entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <returns>The icon name</returns>
        public static string GetIconNameForSourceEntity(SourceEntity entity)
        {
            // Uses the same kind and suffix combination as the resource form, without the path
            // prefix, so both forms name the same image file.
            return GetEntityKindName(entity.Kind) == null ? null : CreateIconName(GetEntityKindName(entity.Kind) + CreateEntityAccessModifier(entity));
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
            return Binding.DoNothing;
        }

        private static string CreateIconName(string entityName)
        {
            // Null or empty input gives null, so callers show no icon.
            if (string.IsNullOrEmpty(entityName))
            {
                return null;
            }

            return string.Format("Entity-{0}.png", entityName);
        }

        private static string CreateResourcePath(string entityName)
        {
            if (string.IsNullOrEmpty(entityName))
            {
                return null;
            }

            // The resource path is built on CreateIconName, so the file naming rule lives in one
            // place.
            return string.Format("/Telerik.JustCode.UserInterface;component/Icons/{0}", CreateIconName(entityName));
        }

        private static string CreateEntityAccessModifier(SourceEntity entity)
        {
            // The checks run in a fixed order and the first flag that is set wins: public adds no
            // suffix, then private, internal and protected in turn. An entity with none of these
            // flags also gets no suffix and shares the public icon.
            if (entity.IsPublic)
            {
                return string.Empty;
            }

            if (entity.IsPrivate)
            {
                return "-Private";
            }

            if (entity.IsInternal)
            {
                return "-Internal";
            }

            if (entity.IsProtected)
            {
                return "-Protected";
            }

            return string.Empty;
        }

        private static string GetEntityKindName(SourceEntityKind entityKind)
        {
            // Only these nine kinds have a name; any other kind gives null.
            switch (entityKind)
            {
                case SourceEntityKind.Class:
                    return "Class";
                case SourceEntityKind.Interface:
                    return "Interface";
                case SourceEntityKind.Enum:
                    return "Enum";
                case SourceEntityKind.Field:
                    return "Field";
                case SourceEntityKind.Method:
                    return "Method";
                case SourceEntityKind.Property:
                    return "Property";
                case SourceEntityKind.Event:
                    return "Event";
                case SourceEntityKind.Constructor:
                    return "Constructor";
                case SourceEntityKind.Namespace:
                    return "Namespace";
                default:
                    return null;
            }
        }
    }
}
