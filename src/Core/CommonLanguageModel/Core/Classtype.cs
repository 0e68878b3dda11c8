using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis;

namespace Telerik.JustCode.CommonLanguageModel.Core
{
    /// <summary>
    /// A class, struct or interface: its base classes, its type parameters and the members it declares.
    /// The parts of a partial class are one classtype.
    /// </summary>
    public class Classtype : TypeEntity
    {
        internal Classtype(INamedTypeSymbol symbol, SemanticContext context)
            : base(symbol, context)
        {
        }

        INamedTypeSymbol Type
        {
            get { return (INamedTypeSymbol)this.Symbol; }
        }

        public bool IsToplevel()
        {
            return this.Type.ContainingType == null;
        }

        public int GetParametertypeCount()
        {
            return this.Type.TypeParameters.Length;
        }

        /// <summary>
        /// The base classes, the nearest first, up to the root class; those that cannot be resolved end the list.
        /// </summary>
        public IEnumerable<Classtype> GetAllSuperClasstypes()
        {
            for (var type = this.Type.BaseType; type != null && type.TypeKind != TypeKind.Error; type = type.BaseType)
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
            foreach (var symbol in this.Type.GetMembers().Where(s => !s.IsImplicitlyDeclared && !(s is ITypeSymbol)))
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
