/*
 * Writes C# declaration text for one type of a compiled assembly, reading the assembly with
 * Mono.Cecil. GetSignatureFileContent first looks for a cached copy under the static cache path,
 * then loads the module, finds the type, and wraps the output in the namespace of the outermost
 * containing type. WriteType then writes the type header and its visible fields, properties,
 * events, methods and nested types, calling itself for each nested type. Small helpers turn
 * metadata flags into C# modifiers and turn type references into C# spellings. The single instance
 * has no state of its own, so every caller shares only the static cache path.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Mono.Cecil;

namespace Telerik.JustCode.LanguageFrontend.Dotnet.Pereader
{
    /// <summary>
    /// Writes the public and protected declarations of a type of a compiled assembly as C# source
    /// (signatures without bodies), as shown for a type that has no source. The entry is the type's
    /// full name (nested types after '+' or '/'). With a cache path, the text of each entry is kept
    /// there until the assembly changes.
    /// </summary>
    public class MetadataToCSConverter
    {
        /// <summary>
        /// Shared instance. The class has no instance fields, so handing out one object changes
        /// nothing between callers.
        /// </summary>
        private static readonly MetadataToCSConverter instance = new MetadataToCSConverter();
        /// <summary>
        /// Root folder for cached text. Null or empty turns caching off, and because the field is
        /// static, SetCachePath changes the behaviour of every later call.
        /// </summary>
        private static string cachePath;

        public static MetadataToCSConverter GetInstance()
        {
            return instance;
        }

        public static void SetCachePath(string path)
        {
            cachePath = path;
        }

        /// <summary>
        /// The signature text of the type; null when the assembly has no such type.
        /// </summary>
        public string GetSignatureFileContent(string dllpath, string entrypath)
        {
            string cacheFile = null;
            if (!string.IsNullOrEmpty(cachePath))
            {
                // The folder name joins the assembly file name and its last-write time in ticks,
                // so a rebuilt assembly gets a new folder and stale entries are never read. For
                // example, "Foo.dll" written at tick 123 and entry "A.B/C" give
                // "Foo.dll.123\A.B+C.cs". Turning '/' into '+' keeps a nested name from creating a
                // subfolder.
                cacheFile = Path.Combine(cachePath, Path.GetFileName(dllpath) + "." + File.GetLastWriteTimeUtc(dllpath).Ticks, entrypath.Replace('/', '+') + ".cs");
                if (File.Exists(cacheFile))
                {
                    return File.ReadAllText(cacheFile);
                }
            }

            string content;
            // The text is built inside the using block, so the module is disposed before the cache
            // file is written.
            using (var module = ModuleDefinition.ReadModule(dllpath))
            {
                // Cecil separates nested names with '/', so entries that use either '+' or '/'
                // both resolve.
                var type = module.GetType(entrypath.Replace('+', '/'));
                if (type == null)
                {
                    // Returning here skips the cache write, so a missing type is looked up again
                    // on every call.
                    return null;
                }

                var text = new StringBuilder();
                text.AppendLine("// " + module.Assembly.FullName);
                text.AppendLine();
                // The namespace comes from the outermost declaring type, so a nested type that is
                // written on its own still sits inside the namespace of the type that contains it.
                if (!string.IsNullOrEmpty(OuterMost(type).Namespace))
                {
                    text.AppendLine("namespace " + OuterMost(type).Namespace);
                    text.AppendLine("{");
                    WriteType(text, type, "    ");
                    text.AppendLine("}");
                }
                else
                {
                    WriteType(text, type, string.Empty);
                }

                content = text.ToString();
            }

            if (cacheFile != null)
            {
                // Creates the per-assembly folder on the first write and does nothing when the
                // folder already exists.
                Directory.CreateDirectory(Path.GetDirectoryName(cacheFile));
                File.WriteAllText(cacheFile, content);
            }

            return content;
        }

        /// <summary>
        /// Follows DeclaringType up to the top-level type. A top-level type is returned unchanged.
        /// </summary>
        private static TypeDefinition OuterMost(TypeDefinition type)
        {
            while (type.DeclaringType != null)
            {
                type = type.DeclaringType;
            }

            return type;
        }

        private static void WriteType(StringBuilder text, TypeDefinition type, string indent)
        {
            // The order of these tests matters. Enums are value types too, so IsEnum is tested
            // before IsValueType, and a delegate is a class whose base is
            // System.MulticastDelegate.
            string kind = type.IsEnum ? "enum" : type.IsInterface ? "interface" : type.IsValueType ? "struct"
                : type.BaseType != null && type.BaseType.FullName == "System.MulticastDelegate" ? "delegate" : "class";
            // Non-public top-level types are written as "internal". Nested protected and protected
            // internal types are both written as "protected".
            string modifiers = Visibility(type.IsPublic || type.IsNestedPublic, type.IsNestedFamily || type.IsNestedFamilyOrAssembly);
            if (kind == "class")
            {
                // A C# static class is marked both abstract and sealed in metadata, so that pair
                // is tested before each flag on its own.
                modifiers += type.IsAbstract && type.IsSealed ? "static " : type.IsAbstract ? "abstract " : type.IsSealed ? "sealed " : string.Empty;
            }

            if (kind == "delegate")
            {
                // The delegate's signature is copied from its Invoke method, and the type is
                // written as a single line with no body.
                var invoke = type.Methods.First(m => m.Name == "Invoke");
                text.AppendLine(indent + modifiers + "delegate " + TypeName(invoke.ReturnType) + " " + Name(type) + Parameters(invoke) + ";");
                return;
            }

            // The base list starts with a class's base type unless that base is System.Object,
            // followed by all interfaces. The base of a struct or enum is dropped because its kind
            // is not "class".
            var bases = (kind == "class" && type.BaseType != null && type.BaseType.FullName != "System.Object" ? new[] { type.BaseType } : new TypeReference[0])
                .Concat(type.Interfaces.Select(i => i.InterfaceType)).Select(TypeName).ToList();
            text.AppendLine(indent + modifiers + kind + " " + Name(type) + (bases.Count > 0 ? " : " + string.Join(", ", bases) : string.Empty));
            text.AppendLine(indent + "{");
            string inner = indent + "    ";

            // The special-name filter drops an enum's value__ storage field, so an enum lists only
            // its named constants.
            foreach (var field in type.Fields.Where(f => (f.IsPublic || f.IsFamily || f.IsFamilyOrAssembly) && !f.IsSpecialName))
            {
                if (type.IsEnum)
                {
                    text.AppendLine(inner + field.Name + " = " + field.Constant + ",");
                    continue;
                }

                // Any field that reaches this line and is not public is family or
                // family-or-assembly, so it is written "protected". Const fields get "const" in
                // place of "static".
                string fieldModifiers = Visibility(field.IsPublic, true) + (field.IsLiteral ? "const " : (field.IsStatic ? "static " : string.Empty) + (field.IsInitOnly ? "readonly " : string.Empty));
                text.AppendLine(inner + fieldModifiers + TypeName(field.FieldType) + " " + field.Name + ";");
            }

            foreach (var property in type.Properties)
            {
                // Visibility is judged by the getter when one exists, so a property whose getter
                // is hidden is left out even when its setter is visible.
                var accessor = property.GetMethod ?? property.SetMethod;
                if (!IsVisible(accessor))
                {
                    continue;
                }

                string accessors = (IsVisible(property.GetMethod) ? "get; " : string.Empty) + (IsVisible(property.SetMethod) ? "set; " : string.Empty);
                // A property with parameters is an indexer, so it is written as this[...] rather
                // than by its metadata name.
                string propertyName = property.HasParameters ? "this[" + string.Join(", ", property.Parameters.Select(p => TypeName(p.ParameterType) + " " + p.Name)) + "]" : property.Name;
                text.AppendLine(inner + MethodModifiers(accessor, type) + TypeName(property.PropertyType) + " " + propertyName + " { " + accessors + "}");
            }

            foreach (var @event in type.Events.Where(e => IsVisible(e.AddMethod)))
            {
                text.AppendLine(inner + MethodModifiers(@event.AddMethod, type) + "event " + TypeName(@event.EventType) + " " + @event.Name + ";");
            }

            // Accessors and operators are special-name methods and are dropped here. Instance
            // constructors are kept, and the static constructor is left out.
            foreach (var method in type.Methods.Where(m => IsVisible(m) && (!m.IsSpecialName || m.IsConstructor) && !(m.IsConstructor && m.IsStatic)))
            {
                // A constructor is named after its type with the arity suffix removed, so "List`1"
                // becomes "List".
                string methodName = method.IsConstructor ? type.Name.Split('`')[0] : TypeName(method.ReturnType) + " " + method.Name + GenericParameters(method.GenericParameters);
                text.AppendLine(inner + MethodModifiers(method, type) + methodName + Parameters(method) + ";");
            }

            foreach (var nested in type.NestedTypes.Where(t => t.IsNestedPublic || t.IsNestedFamily || t.IsNestedFamilyOrAssembly))
            {
                WriteType(text, nested, inner);
            }

            text.AppendLine(indent + "}");
        }

        /// <summary>
        /// A missing accessor counts as not visible, which lets callers pass a null getter or
        /// setter.
        /// </summary>
        private static bool IsVisible(MethodDefinition method)
        {
            return method != null && (method.IsPublic || method.IsFamily || method.IsFamilyOrAssembly);
        }

        private static string Visibility(bool isPublic, bool isProtected)
        {
            return isPublic ? "public " : isProtected ? "protected " : "internal ";
        }

        /// <summary>
        /// Interface members get no modifiers. Abstract is tested before virtual because abstract
        /// methods are also virtual. A virtual, non-final method in a new slot is written
        /// "virtual", and otherwise it is written "override".
        /// </summary>
        private static string MethodModifiers(MethodDefinition method, TypeDefinition type)
        {
            if (type.IsInterface)
            {
                return string.Empty;
            }

            string modifiers = Visibility(method.IsPublic, true);
            if (method.IsStatic)
            {
                return modifiers + "static ";
            }

            if (method.IsAbstract)
            {
                return modifiers + "abstract ";
            }

            if (method.IsVirtual && !method.IsFinal)
            {
                return modifiers + (method.IsNewSlot ? "virtual " : "override ");
            }

            return modifiers;
        }

        private static string Parameters(MethodDefinition method)
        {
            // A by-ref parameter becomes "out" when flagged out and "ref" otherwise. TypeName
            // strips the by-ref wrapper from the type.
            return "(" + string.Join(", ", method.Parameters.Select(p =>
                (p.ParameterType.IsByReference ? (p.IsOut ? "out " : "ref ") : string.Empty) + TypeName(p.ParameterType) + " " + p.Name)) + ")";
        }

        private static string GenericParameters(System.Collections.Generic.IList<GenericParameter> parameters)
        {
            return parameters.Count == 0 ? string.Empty : "<" + string.Join(", ", parameters.Select(p => p.Name)) + ">";
        }

        private static string Name(TypeDefinition type)
        {
            // Cecil gives a nested type the generic parameters of its declaring type as well, so
            // those leading ones are skipped. For Outer<T>.Inner<U>, Inner has T and U, skips one,
            // and is written "Inner<U>".
            var own = type.GenericParameters.Skip(type.DeclaringType != null ? type.DeclaringType.GenericParameters.Count : 0).ToList();
            return type.Name.Split('`')[0] + GenericParameters(own);
        }

        private static string TypeName(TypeReference type)
        {
            if (type.IsByReference)
            {
                return TypeName(((ByReferenceType)type).ElementType);
            }

            if (type.IsArray)
            {
                var array = (ArrayType)type;
                // The rank gives rank−1 commas: a rank-2 int array becomes "int[,]".
                return TypeName(array.ElementType) + "[" + new string(',', array.Rank - 1) + "]";
            }

            if (type.IsPointer)
            {
                return TypeName(((PointerType)type).ElementType) + "*";
            }

            var instance = type as GenericInstanceType;
            if (instance != null)
            {
                // Nullable<int> is written as "int?".
                if (instance.ElementType.FullName == "System.Nullable`1")
                {
                    return TypeName(instance.GenericArguments[0]) + "?";
                }

                // "Dictionary`2" with arguments string and int becomes "Dictionary<string, int>",
                // and each argument is mapped recursively.
                return instance.ElementType.Name.Split('`')[0] + "<" + string.Join(", ", instance.GenericArguments.Select(TypeName)) + ">";
            }

            // C# keyword aliases for primitive types, matched by full name.
            switch (type.FullName)
            {
                case "System.Void": return "void";
                case "System.Object": return "object";
                case "System.String": return "string";
                case "System.Boolean": return "bool";
                case "System.Char": return "char";
                case "System.Byte": return "byte";
                case "System.SByte": return "sbyte";
                case "System.Int16": return "short";
                case "System.UInt16": return "ushort";
                case "System.Int32": return "int";
                case "System.UInt32": return "uint";
                case "System.Int64": return "long";
                case "System.UInt64": return "ulong";
                case "System.Single": return "float";
                case "System.Double": return "double";
                case "System.Decimal": return "decimal";
            }

            // Every other type, including generic parameters such as T, is written by its short
            // name with no namespace and no arity suffix.
            return type.Name.Split('`')[0];
        }
    }
}
