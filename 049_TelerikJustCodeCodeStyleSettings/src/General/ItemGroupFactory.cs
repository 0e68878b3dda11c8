/*
 * Builds the default item groups for namespace and type level, and rebuilds a single group from
 * its name. Each group is a new ItemGroup whose Name is one of the string constants and whose
 * three CanSplitBy flags are fixed per kind. GetDefaultNamespaceItemGroups and
 * GetDefaultTypeItemGroups call the private creators in a fixed order. FromString maps a constant
 * back to the same creator, so a group's Name passed to FromString yields a group with the same
 * default flags. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using Telerik.JustCode.Utils;

namespace Telerik.JustCode.CodeStyleSettings.General
{
    public static class ItemGroupFactory
    {
        /// <summary>
        /// Each constant is both the Name given to a group and the case label FromString matches,
        /// so editing a value changes what FromString accepts as well as the Name of newly created
        /// groups.
        /// </summary>
        public const string MethodsGroupName = "Methods";
        public const string IndexersGroupName = "Indexers";
        public const string PropertiesGroupName = "Properties";
        public const string EventsGroupName = "Events";
        public const string FinalizersGroupName = "Finalizes";
        public const string ConstructorsGroupName = "Constructors";
        public const string FieldsGroupName = "Fields";
        public const string ClassesGroupName = "Classes";
        public const string StructsGroupName = "Structs";
        public const string InterfacesGroupName = "Interfaces";
        public const string EnumsGroupName = "Enums";
        public const string DelegatesGroupName = "Delegates";
        public const string NamespacesGroupName = "Namespaces";
        public const string UsingDirectivesGroupName = "Using-Directives";
        public const string ExternAliasDirectivesGroupName = "Extern-Alias-Directives";
        public const string OverloadedOperatorsGroupName = "Overloaded-Operators";

        /// <summary>
        /// Returns eight groups in this order: extern alias directives, using directives,
        /// namespaces, delegates, enums, interfaces, structs, classes. The list and every group in
        /// it are created anew on each call, so changing one caller's result leaves later results
        /// at their defaults.
        /// </summary>
        public static List<ItemGroup> GetDefaultNamespaceItemGroups()
        {
            return new List<ItemGroup>
                {
                    CreateDefaultExternAliasDirectivesGroup(),
                    CreateDefaultUsingDirectivesGroup(),
                    CreateDefaultNamespacesGroup(),
                    CreateDefaultDelegatesGroup(),
                    CreateDefaultEnumsGroup(),
                    CreateDefaultInterfacesGroup(),
                    CreateDefaultStructsGroup(),
                    CreateDefaultClassesGroup()
                };
        }

        /// <summary>
        /// Returns thirteen groups, fields first and classes last. Delegates, enums, interfaces,
        /// structs and classes also appear in the namespace list, but each list gets its own
        /// instances from separate creator calls, so editing one list does not touch the other.
        /// </summary>
        public static List<ItemGroup> GetDefaultTypeItemGroups()
        {
            // Fields, constructors and finalizers lead this list, and nested type kinds such as
            // structs and classes close it.
            return new List<ItemGroup>
                {
                    CreateDefaultFieldsGroup(),
                    CreateDefaultConstructorsGroup(),
                    CreateDefaultFinalizesGroup(),
                    CreateDefaultDelegatesGroup(),
                    CreateDefaultEventsGroup(),
                    CreateDefaultEnumsGroup(),
                    CreateDefaultInterfacesGroup(),
                    CreateDefaultPropertiesGroup(),
                    CreateDefaultIndexersGroup(),
                    CreateDefaultMethodsGroup(),
                    CreateOverloadedOperatorsGroup(),
                    CreateDefaultStructsGroup(),
                    CreateDefaultClassesGroup()
                };
        }

        /// <summary>
        /// Methods may be split by access and by static, not by constancy; properties, events,
        /// constructors, classes and structs use the same three flag values.
        /// </summary>
        private static ItemGroup CreateDefaultMethodsGroup()
        {
            var methodsGroup = new ItemGroup
            {
                Name = MethodsGroupName,
                CanSplitByAccess = true,
                CanSplitByConstancy = false,
                CanSplitByStatic = true
            };

            return methodsGroup;
        }

        /// <summary>
        /// Indexers split only by access; finalizers, interfaces, enums and delegates share this
        /// pattern.
        /// </summary>
        private static ItemGroup CreateDefaultIndexersGroup()
        {
            var indexersGroup = new ItemGroup
            {
                Name = IndexersGroupName,
                CanSplitByAccess = true,
                CanSplitByConstancy = false,
                CanSplitByStatic = false
            };

            return indexersGroup;
        }

        private static ItemGroup CreateDefaultPropertiesGroup()
        {
            var propertiesGroup = new ItemGroup
            {
                Name = PropertiesGroupName,
                CanSplitByAccess = true,
                CanSplitByConstancy = false,
                CanSplitByStatic = true
            };

            return propertiesGroup;
        }

        private static ItemGroup CreateDefaultEventsGroup()
        {
            var eventsGroup = new ItemGroup
            {
                Name = EventsGroupName,
                CanSplitByAccess = true,
                CanSplitByConstancy = false,
                CanSplitByStatic = true
            };

            return eventsGroup;
        }

        private static ItemGroup CreateDefaultFinalizesGroup()
        {
            var finalizersGroup = new ItemGroup
            {
                Name = FinalizersGroupName,
                CanSplitByAccess = true,
                CanSplitByConstancy = false,
                CanSplitByStatic = false
            };

            return finalizersGroup;
        }

        private static ItemGroup CreateDefaultConstructorsGroup()
        {
            var constructorsGroup = new ItemGroup
            {
                Name = ConstructorsGroupName,
                CanSplitByAccess = true,
                CanSplitByConstancy = false,
                CanSplitByStatic = true
            };

            return constructorsGroup;
        }

        /// <summary>
        /// Fields are the only group created with CanSplitByConstancy set, so all three split
        /// options apply to them.
        /// </summary>
        private static ItemGroup CreateDefaultFieldsGroup()
        {
            var fieldsGroup = new ItemGroup
            {
                Name = FieldsGroupName,
                CanSplitByAccess = true,
                CanSplitByConstancy = true,
                CanSplitByStatic = true
            };

            return fieldsGroup;
        }

        private static ItemGroup CreateDefaultClassesGroup()
        {
            var classesGroup = new ItemGroup
            {
                Name = ClassesGroupName,
                CanSplitByAccess = true,
                CanSplitByConstancy = false,
                CanSplitByStatic = true
            };

            return classesGroup;
        }

        private static ItemGroup CreateDefaultStructsGroup()
        {
            var structsGroup = new ItemGroup
            {
                Name = StructsGroupName,
                CanSplitByAccess = true,
                CanSplitByConstancy = false,
                CanSplitByStatic = true
            };

            return structsGroup;
        }

        private static ItemGroup CreateDefaultInterfacesGroup()
        {
            var interfacesGroup = new ItemGroup
            {
                Name = InterfacesGroupName,
                CanSplitByAccess = true,
                CanSplitByConstancy = false,
                CanSplitByStatic = false
            };

            return interfacesGroup;
        }

        private static ItemGroup CreateDefaultEnumsGroup()
        {
            var enumsGroup = new ItemGroup
            {
                Name = EnumsGroupName,
                CanSplitByAccess = true,
                CanSplitByConstancy = false,
                CanSplitByStatic = false
            };

            return enumsGroup;
        }

        private static ItemGroup CreateDefaultDelegatesGroup()
        {
            var delegatesGroup = new ItemGroup
            {
                Name = DelegatesGroupName,
                CanSplitByAccess = true,
                CanSplitByConstancy = false,
                CanSplitByStatic = false
            };

            return delegatesGroup;
        }

        /// <summary>
        /// Namespaces, using directives, extern alias directives and overloaded operators have
        /// every split flag off.
        /// </summary>
        private static ItemGroup CreateDefaultNamespacesGroup()
        {
            var namespacesGroup = new ItemGroup
            {
                Name = NamespacesGroupName,
                CanSplitByAccess = false,
                CanSplitByConstancy = false,
                CanSplitByStatic = false
            };

            return namespacesGroup;
        }

        private static ItemGroup CreateDefaultUsingDirectivesGroup()
        {
            var usingDirectivesGroup = new ItemGroup
            {
                Name = UsingDirectivesGroupName,
                CanSplitByAccess = false,
                CanSplitByConstancy = false,
                CanSplitByStatic = false
            };

            return usingDirectivesGroup;
        }

        private static ItemGroup CreateDefaultExternAliasDirectivesGroup()
        {
            var externAliasDirectivesGroup = new ItemGroup
            {
                Name = ExternAliasDirectivesGroupName,
                CanSplitByAccess = false,
                CanSplitByConstancy = false,
                CanSplitByStatic = false
            };

            return externAliasDirectivesGroup;
        }

        /// <summary>
        /// Unlike the other creators this one is public, so code outside the class can obtain the
        /// operators group directly. It still returns a new instance per call and is part of the
        /// type-level list only.
        /// </summary>
        public static ItemGroup CreateOverloadedOperatorsGroup()
        {
            var operatorsGroup = new ItemGroup
            {
                Name = OverloadedOperatorsGroupName,
                CanSplitByAccess = false,
                CanSplitByConstancy = false,
                CanSplitByStatic = false
            };

            return operatorsGroup;
        }

        /// <summary>
        /// Rebuilds a default group from its Name by calling the same creator the default lists
        /// use; for example FromString("Fields") returns a new group with all three split flags
        /// true.
        /// </summary>
        public static ItemGroup FromString(string name)
        {
            // The name is checked with Argument.MustNotBeNullOrEmpty before any matching is
            // attempted.
            Argument.MustNotBeNullOrEmpty(name, "name");
            // A C# string switch compares exactly and case-sensitively, so "methods" or "Methods "
            // matches no case and falls to the default branch.
            switch (name)
            {
                case MethodsGroupName:
                    return CreateDefaultMethodsGroup();

                case IndexersGroupName:
                    return CreateDefaultIndexersGroup();

                case PropertiesGroupName:
                    return CreateDefaultPropertiesGroup();

                case EventsGroupName:
                    return CreateDefaultEventsGroup();

                case FinalizersGroupName:
                    return CreateDefaultFinalizesGroup();

                case ConstructorsGroupName:
                    return CreateDefaultConstructorsGroup();

                case FieldsGroupName:
                    return CreateDefaultFieldsGroup();

                case ClassesGroupName:
                    return CreateDefaultClassesGroup();

                case StructsGroupName:
                    return CreateDefaultStructsGroup();

                case InterfacesGroupName:
                    return CreateDefaultInterfacesGroup();

                case EnumsGroupName:
                    return CreateDefaultEnumsGroup();

                case DelegatesGroupName:
                    return CreateDefaultDelegatesGroup();

                case NamespacesGroupName:
                    return CreateDefaultNamespacesGroup();

                case UsingDirectivesGroupName:
                    return CreateDefaultUsingDirectivesGroup();

                case ExternAliasDirectivesGroupName:
                    return CreateDefaultExternAliasDirectivesGroup();

                case OverloadedOperatorsGroupName:
                    return CreateOverloadedOperatorsGroup();

                // Any name that is not one of the sixteen constants ends here with an
                // ArgumentException that names the "name" parameter.
                default:
                    throw new ArgumentException("Incorrect name parameter value", "name");
            }
        }
    }
}
