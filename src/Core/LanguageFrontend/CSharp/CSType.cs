/*
 * Wraps a Roslyn type symbol as a type of the common language model and answers name, kind, member
 * and substitution queries from that one symbol. Instances come from Of, which maps a null or
 * error symbol to the shared None, so callers test Exists instead of null. DisplayName depends on
 * the thread-static place: while a construct is set, names are shortened for that construct's file
 * and offset. Equality and hashing go by symbol through SymbolEqualityComparer.Default, so two
 * wrappers of the same symbol are equal. Generic substitution runs through ReplaceParameterTypesIn
 * and the recursive Replace, which builds new symbols from the code model's compilation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.LanguageFrontend.CSharp
{
    /// <summary>
    /// A type of the C# construct model: a type symbol of the compilation of the solution's C# files.
    /// </summary>
    internal class CSType : IClassType, IArrayType, IMethodTypeParameterType
    {
        /// <summary>
        /// Holds no symbol and no code model; its queries return empty strings, false, empty lists
        /// or None, and ReplaceParameterTypesIn returns its argument unchanged.
        /// </summary>
        public static readonly CSType None = new CSType(null, null);

        /// <summary>
        /// The construct next to which new code is being put, while it is; names are written as they resolve there.
        /// </summary>
        [ThreadStatic]
        internal static CSConstruct place;

        /// <summary>
        /// Passed on to every CSType this one creates; Replace takes the compilation from it and
        /// member lookups use it to find declarations.
        /// </summary>
        private readonly CSCodeModel codeModel;

        private CSType(ITypeSymbol symbol, CSCodeModel codeModel)
        {
            this.Symbol = symbol;
            this.codeModel = codeModel;
        }

        public ITypeSymbol Symbol { get; private set; }

        public static CSType Of(ITypeSymbol symbol, CSCodeModel codeModel)
        {
            // Error-kind symbols stand for names that did not resolve, so they are folded into
            // None and report Exists as false.
            return symbol == null || symbol.TypeKind == TypeKind.Error ? None : new CSType(symbol, codeModel);
        }

        public bool Exists
        {
            get { return this.Symbol != null; }
        }

        public string Name
        {
            get
            {
                if (this.Symbol == null)
                {
                    return string.Empty;
                }

                // Special types and arrays use the display form, so int gives "int" and int[]
                // gives "int[]" rather than the metadata name "Int32".
                return this.Symbol.SpecialType != SpecialType.None || this.Symbol is IArrayTypeSymbol ? this.DisplayName : this.Symbol.Name;
            }
        }

        /// <summary>
        /// The name as code names it where new code is being put, else where its namespace is in use.
        /// </summary>
        public string DisplayName
        {
            // With place set, the semantic model of its file shortens the name as far as the
            // usings in scope at place.Start allow; otherwise MinimallyQualifiedFormat drops the
            // namespace.
            get { return this.Symbol == null ? string.Empty : place != null ? this.Symbol.ToMinimalDisplayString(place.File.Semantic, place.Start) : this.Symbol.ToDisplayString(SymbolDisplayFormat.MinimallyQualifiedFormat); }
        }

        public string FullName
        {
            get
            {
                var array = this.Symbol as IArrayTypeSymbol;
                if (array != null)
                {
                    // Arrays take the element's full name plus "[]": int[] gives "System.Int32[]".
                    return Of(array.ElementType, this.codeModel).FullName + "[]";
                }

                if (this.Symbol == null || this.Symbol is ITypeParameterSymbol)
                {
                    return this.Name;
                }

                // A nested type is prefixed with its containing type's FullName, which carries no
                // type arguments: List<T>.Enumerator gives
                // "System.Collections.Generic.List.Enumerator"; a type in the global namespace
                // gives its bare name.
                var container = (ISymbol)this.Symbol.ContainingType ?? this.Symbol.ContainingNamespace;
                return container == null || container is INamespaceSymbol && ((INamespaceSymbol)container).IsGlobalNamespace
                    ? this.Symbol.Name
                    : (container is ITypeSymbol ? Of((ITypeSymbol)container, this.codeModel).FullName : container.ToDisplayString()) + "." + this.Symbol.Name;
            }
        }

        public bool IsVoid
        {
            get { return this.Symbol != null && this.Symbol.SpecialType == SpecialType.System_Void; }
        }

        public bool IsValueType
        {
            get { return this.Symbol != null && this.Symbol.IsValueType; }
        }

        public bool Is<T>() where T : IType
        {
            var named = this.Symbol as INamedTypeSymbol;
            // Each known interface type T is tested against the symbol's kind; any other T only
            // matches when it is IType itself and the symbol exists.
            if (typeof(T) == typeof(IClassType))
            {
                // Classes, interfaces and structs count as class types; enums and delegates do
                // not.
                return named != null && (named.TypeKind == TypeKind.Class || named.TypeKind == TypeKind.Interface || named.TypeKind == TypeKind.Struct);
            }

            if (typeof(T) == typeof(IDeclaredType))
            {
                return named != null;
            }

            if (typeof(T) == typeof(IArrayType))
            {
                return this.Symbol is IArrayTypeSymbol;
            }

            if (typeof(T) == typeof(IMethodTypeParameterType))
            {
                var parameter = this.Symbol as ITypeParameterSymbol;
                return parameter != null && parameter.TypeParameterKind == TypeParameterKind.Method;
            }

            return this.Exists && typeof(T) == typeof(IType);
        }

        public bool Is(string fullName)
        {
            return this.Exists && this.FullName == fullName;
        }

        public T As<T>() where T : IType
        {
            // The cast goes through object so the generic T can be chosen at run time; a failed
            // test yields None, never null.
            return (T)(object)(this.Is<T>() ? this : None);
        }

        public bool IsVisibleTo(IConstruct location)
        {
            var construct = location as CSConstruct;
            // An existing type counts as visible when the location is not a C# construct with a
            // file; otherwise the semantic model's accessibility check at the construct's start
            // decides.
            return this.Exists && (construct == null || construct.File == null || construct.File.Semantic.IsAccessible(construct.Start, this.Symbol));
        }

        public IDeclaredType WithCanonicTypeArguments
        {
            // OriginalDefinition turns List<int> into List<T> and leaves non-generic types as they
            // are; arrays and type parameters give None.
            get { return this.Symbol is INamedTypeSymbol ? Of(this.Symbol.OriginalDefinition, this.codeModel) : None; }
        }

        public IEnumerable<IType> TypeArguments
        {
            get
            {
                var named = this.Symbol as INamedTypeSymbol;
                // ToList builds the wrappers once, so enumerating the result again does not wrap
                // the symbols again.
                return named == null ? Enumerable.Empty<IType>() : named.TypeArguments.Select(t => (IType)Of(t, this.codeModel)).ToList();
            }
        }

        public IEnumerable<IType> ConstraintTypes
        {
            get
            {
                var parameter = this.Symbol as ITypeParameterSymbol;
                return parameter == null ? Enumerable.Empty<IType>() : parameter.ConstraintTypes.Select(t => (IType)Of(t, this.codeModel)).ToList();
            }
        }

        /// <summary>
        /// The members of the type's declaration and of its super types, each with the type (in the
        /// declaration's type parameters) that declares it.
        /// </summary>
        public IEnumerable<KeyValuePair<IMemberDeclaration, IClassType>> AllMembers
        {
            get
            {
                var members = new List<KeyValuePair<IMemberDeclaration, IClassType>>();
                // Walks the generic definition rather than this construction, so each declaring
                // type is expressed in the definition's own type parameters.
                foreach (CSType type in this.WithCanonicTypeArguments.As<IClassType>().AllSuperTypesIncludingThis)
                {
                    foreach (var member in type.Symbol.GetMembers())
                    {
                        var method = member as IMethodSymbol;
                        // && binds tighter than ||: constructors, accessors, operators and other
                        // special methods are skipped, as are nested types; ordinary methods,
                        // explicit interface implementations and non-method members go on.
                        if (method != null && method.MethodKind != MethodKind.Ordinary && method.MethodKind != MethodKind.ExplicitInterfaceImplementation || member is INamedTypeSymbol)
                        {
                            continue;
                        }

                        var declaration = CSConstruct.Declaration(this.codeModel, member);
                        // Members whose declaration is not a member declaration are dropped.
                        if (declaration.Is<IMemberDeclaration>())
                        {
                            members.Add(new KeyValuePair<IMemberDeclaration, IClassType>(declaration, type));
                        }
                    }
                }

                return members;
            }
        }

        public IEnumerable<IClassType> AllSuperTypesIncludingThis
        {
            get
            {
                var types = new List<IClassType>();
                var named = this.Symbol as INamedTypeSymbol;
                // The base chain comes first, then all interfaces: class C : B, IDisposable gives
                // C, B, object, IDisposable.
                for (var type = named; type != null; type = type.BaseType)
                {
                    types.Add(Of(type, this.codeModel));
                }

                if (named != null)
                {
                    types.AddRange(named.AllInterfaces.Select(i => (IClassType)Of(i, this.codeModel)));
                }

                return types;
            }
        }

        public IClassDeclaration PrimaryClassDeclaration
        {
            get { return this.Exists ? CSConstruct.Declaration(this.codeModel, this.Symbol) : CSConstructLanguage.Instance.None<IClassDeclaration>(); }
        }

        public IType ElementType
        {
            get { return this.Symbol is IArrayTypeSymbol ? Of(((IArrayTypeSymbol)this.Symbol).ElementType, this.codeModel) : None; }
        }

        public IType ReplaceParameterTypesIn(IType type)
        {
            var named = this.Symbol as INamedTypeSymbol;
            var other = type as CSType;
            // Substitutes this construction's type arguments into the type: with this
            // Dictionary<string, int>, TValue[] becomes int[]; the input is returned as is when
            // this is not a named type or the input is not an existing CSType.
            return named == null || other == null || !other.Exists ? type : Of(this.Replace(named, other.Symbol), this.codeModel);
        }

        private ITypeSymbol Replace(INamedTypeSymbol named, ITypeSymbol type)
        {
            var parameter = type as ITypeParameterSymbol;
            if (parameter != null)
            {
                // A type parameter of another type or of a method is not in the definition's list,
                // so IndexOf gives -1 and the parameter stays.
                int index = named.OriginalDefinition.TypeParameters.IndexOf(parameter);
                return index >= 0 ? named.TypeArguments[index] : type;
            }

            var array = type as IArrayTypeSymbol;
            if (array != null)
            {
                // Arrays are rebuilt with the same rank around the substituted element type.
                return this.codeModel.Compilation.CreateArrayTypeSymbol(this.Replace(named, array.ElementType), array.Rank);
            }

            var generic = type as INamedTypeSymbol;
            if (generic != null && generic.IsGenericType)
            {
                // Constructed generics are rebuilt from their definition with each argument
                // substituted: IEnumerable<TKey> becomes IEnumerable<string>.
                return generic.OriginalDefinition.Construct(generic.TypeArguments.Select(t => this.Replace(named, t)).ToArray());
            }

            return type;
        }

        public override bool Equals(object obj)
        {
            var other = obj as CSType;
            // Two wrappers with a null symbol compare equal, and GetHashCode returns 0 for them to
            // match.
            return other != null && SymbolEqualityComparer.Default.Equals(this.Symbol, other.Symbol);
        }

        public override int GetHashCode()
        {
            return this.Symbol == null ? 0 : SymbolEqualityComparer.Default.GetHashCode(this.Symbol);
        }

        public override string ToString()
        {
            return this.FullName;
        }
    }
}
