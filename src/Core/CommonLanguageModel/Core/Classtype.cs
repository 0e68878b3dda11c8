using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis;
using Telerik.JustCode.CommonLanguageModel.Abstraction;

namespace Telerik.JustCode.CommonLanguageModel.Core
{
    /// <summary>
    /// A class, struct or interface: its base classes, its type parameters and the members it declares.
    /// The parts of a partial class are one classtype. A script file is the classtype of its tests; it
    /// has no base classes and no declared members.
    /// </summary>
    public class Classtype : TypeEntity
    {
        internal Classtype(INamedTypeSymbol symbol, SemanticContext context)
            : base(symbol, context)
        {
        }

        internal Classtype(FileEntry script, ILanguage language)
            : base(script, language)
        {
        }

        private INamedTypeSymbol Type
        {
            get { return (INamedTypeSymbol)this.Symbol; }
        }

        public bool IsToplevel()
        {
            return this.Type == null || this.Type.ContainingType == null;
        }

        public int GetParametertypeCount()
        {
            return this.Type == null ? 0 : this.Type.TypeParameters.Length;
        }

        /// <summary>
        /// The base classes, the nearest first, up to the root class; those that cannot be resolved end the list.
        /// </summary>
        public IEnumerable<Classtype> GetAllSuperClasstypes()
        {
            for (var type = this.Type == null ? null : this.Type.BaseType; type != null && type.TypeKind != TypeKind.Error; type = type.BaseType)
            {
                yield return new Classtype(type.OriginalDefinition, this.Context);
            }
        }

        /// <summary>
        /// The members the class declares (not those the compiler makes), by their signatures.
        /// </summary>
        public Dictionary<string, Member> GetDeclaredMembers()
        {
            var members = new Dictionary<string, Member>();
            foreach (var symbol in this.Type == null ? Enumerable.Empty<ISymbol>() : this.Type.GetMembers().Where(s => !s.IsImplicitlyDeclared && !(s is ITypeSymbol)))
            {
                members[symbol.ToDisplayString()] = new Member(symbol, this.Context);
            }

            return members;
        }

        /// <summary>
        /// The other declarations of the same partial class; the declarations of a partial class
        /// make one classtype here, so there are none.
        /// </summary>
        public IEnumerable<Classtype> GetAllPartialSisterClasstypes()
        {
            return Enumerable.Empty<Classtype>();
        }

        public bool IsPartialSisterClasstype(Classtype classtype)
        {
            return this.Equals(classtype);
        }
    }
}
