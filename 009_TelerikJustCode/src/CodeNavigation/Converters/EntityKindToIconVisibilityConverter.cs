/*
 * Returns Visible only when the bound value is a SourceEntity whose Kind is a namespace, class or
 * method declaration, and Collapsed for every other value, including null; the binding works one
 * way.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Telerik.JustCode.CommonLanguageModel.Data;

namespace Telerik.JustCode.CodeNavigation.Converters
{
    [ValueConversion(typeof (Object), typeof (Visibility))]
    public class EntityKindToIconVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var entity = value as SourceEntity;
            // Because of the as-cast, a value of another type arrives here as null and is
            // collapsed rather than throwing.
            return entity != null && (entity.Kind == SourceEntityKind.NamespaceDeclaration
                                      || entity.Kind == SourceEntityKind.ClassDeclaration
                                      || entity.Kind == SourceEntityKind.MethodDeclaration)
                ? Visibility.Visible
                : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
