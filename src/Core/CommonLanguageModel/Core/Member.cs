using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;

namespace Telerik.JustCode.CommonLanguageModel.Core
{
    /// <summary>
    /// A member of a classtype (method, constructor, property, indexer, field, event) or a local
    /// element the code names (a local variable, a parameter).
    /// </summary>
    public class Member : Entity
    {
        internal Member(ISymbol symbol, SemanticContext context)
            : base(symbol, context)
        {
        }

        private IMethodSymbol Method
        {
            get { return this.Symbol as IMethodSymbol; }
        }

        public bool IsField()
        {
            return this.Symbol is IFieldSymbol;
        }

        public bool IsConst()
        {
            var field = this.Symbol as IFieldSymbol;
            var local = this.Symbol as ILocalSymbol;
            return field != null && field.IsConst || local != null && local.IsConst;
        }

        public bool IsEvent()
        {
            return this.Symbol is IEventSymbol;
        }

        public bool IsProperty()
        {
            return this.Symbol is IPropertySymbol;
        }

        /// <summary>
        /// True for the get and set accessors of a property or indexer.
        /// </summary>
        public bool IsPropertyMethod()
        {
            return this.Method != null && (this.Method.MethodKind == MethodKind.PropertyGet || this.Method.MethodKind == MethodKind.PropertySet);
        }

        public bool IsExtensionMethod()
        {
            return this.Method != null && (this.Method.IsExtensionMethod || this.Method.ReducedFrom != null);
        }

        public int GetParameterCount()
        {
            return this.Method != null ? this.Method.Parameters.Length : 0;
        }

        public TypeEntity GetTypeOfParameter(int index)
        {
            return this.Context.GetType(this.Method.Parameters[index].Type);
        }

        /// <summary>
        /// The name, with the parameter types when the class declares other methods of the same name.
        /// </summary>
        public string GetNameWithSignatureStringIfOverloaded()
        {
            var containing = this.Symbol.ContainingType;
            if (this.Method == null || containing == null || containing.GetMembers(this.Symbol.Name).Length < 2)
            {
                return this.Symbol.Name;
            }

            return this.Symbol.Name + "(" + string.Join(", ", this.Method.Parameters.Select(p => p.Type.ToDisplayString())) + ")";
        }

        /// <summary>
        /// True for a field whose type (its generic definition, for a generic type) has that full name.
        /// </summary>
        public bool IsFieldOfType(string fullName)
        {
            var field = this.Symbol as IFieldSymbol;
            var declaration = this.GetDeclaration() as Microsoft.CodeAnalysis.CSharp.Syntax.VariableDeclaratorSyntax;
            if (field == null || declaration == null)
            {
                return false;
            }

            var written = ((Microsoft.CodeAnalysis.CSharp.Syntax.VariableDeclarationSyntax)declaration.Parent).Type;
            var name = written is Microsoft.CodeAnalysis.CSharp.Syntax.GenericNameSyntax ? ((Microsoft.CodeAnalysis.CSharp.Syntax.GenericNameSyntax)written).Identifier.ValueText : written.ToString();
            return this.Names(field.Type, declaration, name).Any(n => n == fullName || n.StartsWith(fullName + "<", System.StringComparison.Ordinal));
        }

        /// <summary>
        /// The class given as the type argument of a field's generic type (B in <c>Behaves_like&lt;B&gt;</c>);
        /// null when there is none.
        /// </summary>
        public Classtype GetFieldTypeArgument()
        {
            var field = this.Symbol as IFieldSymbol;
            var type = field == null ? null : field.Type as INamedTypeSymbol;
            var argument = type == null || type.TypeArguments.Length == 0 ? null : type.TypeArguments[0] as INamedTypeSymbol;
            return argument == null || argument.TypeKind == TypeKind.Error ? null : new Classtype(argument, this.Context);
        }

        /// <summary>
        /// The start of the declaration after its attributes (its first modifier or its type).
        /// </summary>
        public Location GetModifiersStartLocation()
        {
            var declaration = this.GetDeclaration();
            if (declaration == null)
            {
                return Location.None;
            }

            var start = declaration.Span;
            var member = declaration as Microsoft.CodeAnalysis.CSharp.Syntax.MemberDeclarationSyntax;
            if (member != null && member.AttributeLists.Count > 0)
            {
                var first = member.AttributeLists.Last().GetLastToken().GetNextToken();
                start = Microsoft.CodeAnalysis.Text.TextSpan.FromBounds(first.SpanStart, start.End);
            }

            return this.Context.GetCodeSpan(declaration.SyntaxTree, start).StartLocation;
        }

        /// <summary>
        /// The members this one overrides, directly or through other overrides, with their classes.
        /// </summary>
        public Dictionary<Member, Classtype> GetAllOverriddenMembers()
        {
            var result = new Dictionary<Member, Classtype>();
            for (var overridden = Overridden(this.Symbol); overridden != null; overridden = Overridden(overridden))
            {
                result[new Member(overridden, this.Context)] = new Classtype(overridden.ContainingType, this.Context);
            }

            return result;
        }

        private static ISymbol Overridden(ISymbol symbol)
        {
            var method = symbol as IMethodSymbol;
            var property = symbol as IPropertySymbol;
            var e = symbol as IEventSymbol;
            return method != null ? (ISymbol)method.OverriddenMethod : property != null ? (ISymbol)property.OverriddenProperty : e != null ? e.OverriddenEvent : null;
        }
    }
}
