/*
 * Turns a SourceEntityKind into the path of its icon image for a one-way WPF binding.
 * GetEntityName picks a base name for the kind, CreateIconName turns it into a file name, and
 * CreateResourcePath puts that file name under the Icons folder of the user interface assembly.
 * The two public static methods give code outside bindings either the full resource path or just
 * the file name. A kind with no mapping yields null from every path, never a half-built name.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Telerik.JustCode.CommonLanguageModel.Data;

namespace Telerik.JustCode.CodeNavigation.Converters
{
    [ValueConversion(typeof (SourceEntityKind), typeof (string))]
    public class EntityKindToIconIndexConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast requires a boxed SourceEntityKind, so any other value, including null,
            // throws here instead of returning null.
            var entityKind = (SourceEntityKind) value;
            return GetIconResourceForSourceEntityKind(entityKind);
        }

        public static string GetIconResourceForSourceEntityKind(SourceEntityKind entityKind)
        {
            // For example, ClassDeclaration maps to "Class", which becomes
            // "/Telerik.JustCode.UserInterface;component/Icons/Entity-Class.png".
            return CreateResourcePath(GetEntityName(entityKind));
        }

        public static string GetIconNameForSourceEntityKind(SourceEntityKind entityKind)
        {
            return CreateIconName(GetEntityName(entityKind));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returning Binding.DoNothing means an update from the target never writes back to the
            // source.
            return Binding.DoNothing;
        }

        private static string CreateIconName(string entityName)
        {
            // Unmapped kinds reach here as null, and returning null avoids producing a file name
            // of "Entity-.png".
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
            // The component path points at the Icons folder inside the
            // Telerik.JustCode.UserInterface assembly, with the file name built by CreateIconName.
            return string.Format("/Telerik.JustCode.UserInterface;component/Icons/{0}", CreateIconName(entityName));
        }

        private static string GetEntityName(SourceEntityKind entityKind)
        {
            // Several kinds share an icon: Attribute uses Keyword, TagAttribute and
            // TagAttributeValue use Field, CodeBehindEvent uses Property and CodeBehindMethod uses
            // Method.
            switch (entityKind)
            {
                case SourceEntityKind.ClassDeclaration:
                    return "Class";

                case SourceEntityKind.InterfaceDeclaration:
                    return "Interface";

                case SourceEntityKind.EnumDeclaration:
                    return "Enum";

                case SourceEntityKind.FieldDeclaration:
                    return "Field";

                case SourceEntityKind.MethodDeclaration:
                    return "Method";

                case SourceEntityKind.ConstructorDeclaration:
                    return "Constructor";

                case SourceEntityKind.PropertyDeclaration:
                    return "Property";

                case SourceEntityKind.EventDeclaration:
                    return "Event";

                case SourceEntityKind.NamespaceDeclaration:
                    return "Namespace";

                case SourceEntityKind.Keyword:
                    return "Keyword";

                case SourceEntityKind.Attribute:
                    return "Keyword";

                case SourceEntityKind.Tag:
                    return "Tag";

                case SourceEntityKind.TagAttribute:
                    return "Field";

                case SourceEntityKind.TagAttributeValue:
                    return "Field";

                case SourceEntityKind.CodeBehindEvent:
                    return "Property";

                case SourceEntityKind.CodeBehindMethod:
                    return "Method";

                case SourceEntityKind.LocalVariable:
                    return "Variable";

                // Any kind not listed gets no name, so both public methods return null for it.
                default:
                    return null;
            }
        }
    }
}
