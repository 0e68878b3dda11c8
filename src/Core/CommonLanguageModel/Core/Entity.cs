using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis;
using Telerik.JustCode.CommonLanguageModel.Abstraction;

namespace Telerik.JustCode.CommonLanguageModel.Core
{
    /// <summary>
    /// A named element of the code (a type, member or namespace) as the compiled files declare it, or
    /// a script file (JavaScript), which is the classtype of the tests it holds and has no symbol.
    /// Two entities are equal when they stand for the same element.
    /// </summary>
    public class Entity
    {
        private static readonly SymbolDisplayFormat qualifiedName = new SymbolDisplayFormat(
            SymbolDisplayGlobalNamespaceStyle.Omitted, SymbolDisplayTypeQualificationStyle.NameAndContainingTypesAndNamespaces);

        private readonly FileEntry script;
        private readonly ILanguage scriptLanguage;

        internal Entity(ISymbol symbol, SemanticContext context)
        {
            this.Symbol = symbol;
            this.Context = context;
        }

        internal Entity(FileEntry script, ILanguage language)
        {
            this.script = script;
            this.scriptLanguage = language;
        }

        public ISymbol Symbol { get; private set; }

        protected SemanticContext Context { get; private set; }

        public ILanguage GetLanguage()
        {
            return this.Context == null ? this.scriptLanguage : this.Context.Language;
        }

        /// <summary>
        /// The file of the (first) declaration; null for an element of a referenced assembly.
        /// </summary>
        public FileEntry GetFile()
        {
            if (this.script != null)
            {
                return this.script;
            }

            var declaration = this.GetDeclaration();
            return declaration == null ? null : this.Context.GetFile(declaration.SyntaxTree);
        }

        public CodeSpan GetCodeSpan()
        {
            if (this.script != null)
            {
                int lines = this.script.GetLineCount();
                return new CodeSpan(1, 1, lines, this.script.GetLineContent(lines).Length + 1);
            }

            var declaration = this.GetDeclaration();
            return declaration == null ? CodeSpan.None : this.Context.GetCodeSpan(declaration.SyntaxTree, declaration.Span);
        }

        public CodeSpan GetIdentifierSpan()
        {
            if (this.script != null)
            {
                return this.GetCodeSpan();
            }

            var declaration = this.GetDeclaration();
            if (declaration == null)
            {
                return CodeSpan.None;
            }

            var identifier = declaration.ChildTokens().FirstOrDefault(t => t.IsKind(Microsoft.CodeAnalysis.CSharp.SyntaxKind.IdentifierToken));
            var span = identifier.RawKind == 0 ? declaration.Span : identifier.Span;
            return this.Context.GetCodeSpan(declaration.SyntaxTree, span);
        }

        public Location GetEndLocation()
        {
            return this.GetCodeSpan().EndLocation;
        }

        public string GetIdentifierString()
        {
            return this.Name;
        }

        public string GetIdentifierString(ILanguage language)
        {
            return this.Name;
        }

        public string GetNameString()
        {
            return this.Name;
        }

        public string GetNameString(ILanguage language)
        {
            return this.Name;
        }

        public string GetFullyQualifiedNameString()
        {
            return this.script != null ? this.Name : this.Symbol.ToDisplayString(qualifiedName);
        }

        /// <summary>
        /// The element's name; a script file's name without its extension.
        /// </summary>
        private string Name
        {
            get { return this.script != null ? System.IO.Path.GetFileNameWithoutExtension(this.script.GetFilePath().Path) : this.Symbol.Name; }
        }

        /// <summary>
        /// The class or struct that declares the element; null for a top-level type or a namespace.
        /// </summary>
        public Classtype GetEnclosingClasstype()
        {
            return this.Symbol == null || this.Symbol.ContainingType == null ? null : new Classtype(this.Symbol.ContainingType, this.Context);
        }

        public Namespace GetNamespace()
        {
            return this.Symbol == null || this.Symbol.ContainingNamespace == null ? null : new Namespace(this.Symbol.ContainingNamespace, this.Context);
        }

        /// <summary>
        /// True when a declaration of the element carries the attribute of that full name (and, when an
        /// argument name is given, sets that argument). An attribute whose class is not among the
        /// compiled files and references is known by its name as written and the namespaces the file uses.
        /// </summary>
        public bool HasAttribute(string fullName, string argumentName = null)
        {
            foreach (var reference in this.Symbol == null ? Enumerable.Empty<SyntaxReference>() : this.Symbol.DeclaringSyntaxReferences)
            {
                var declaration = reference.GetSyntax();
                var owner = declaration is Microsoft.CodeAnalysis.CSharp.Syntax.VariableDeclaratorSyntax ? declaration.Parent.Parent : declaration;
                foreach (var attribute in owner.ChildNodes().OfType<Microsoft.CodeAnalysis.CSharp.Syntax.AttributeListSyntax>().SelectMany(list => list.Attributes))
                {
                    if (this.Names(attribute).Contains(fullName)
                        && (argumentName == null || attribute.ArgumentList != null && attribute.ArgumentList.Arguments.Any(a => a.NameEquals != null && a.NameEquals.Name.Identifier.ValueText == argumentName)))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private IEnumerable<string> Names(Microsoft.CodeAnalysis.CSharp.Syntax.AttributeSyntax attribute)
        {
            string written = attribute.Name.ToString();
            return this.Names(this.Context.GetModel(attribute.SyntaxTree).GetTypeInfo(attribute).Type, attribute, written, written + "Attribute");
        }

        /// <summary>
        /// The full name of the type when it is known, else the names it may have: as written, and in
        /// each namespace the file uses or the code is in.
        /// </summary>
        protected IEnumerable<string> Names(ITypeSymbol type, SyntaxNode code, params string[] written)
        {
            if (type != null && type.TypeKind != TypeKind.Error)
            {
                return new[] { type.OriginalDefinition.ToDisplayString(qualifiedName) };
            }

            var names = written.Select(name => name.Replace("global::", string.Empty)).ToList();
            var namespaces = code.SyntaxTree.GetRoot().DescendantNodes().OfType<Microsoft.CodeAnalysis.CSharp.Syntax.UsingDirectiveSyntax>().Where(u => u.Alias == null).Select(u => u.Name.ToString())
                .Concat(code.Ancestors().OfType<Microsoft.CodeAnalysis.CSharp.Syntax.BaseNamespaceDeclarationSyntax>().Select(n => n.Name.ToString()));
            return names.Concat(namespaces.SelectMany(ns => names.Select(name => ns + "." + name))).ToList();
        }

        protected SyntaxNode GetDeclaration()
        {
            var reference = this.Symbol == null ? null : this.Symbol.DeclaringSyntaxReferences.FirstOrDefault();
            return reference == null ? null : reference.GetSyntax();
        }

        public override bool Equals(object obj)
        {
            var other = obj as Entity;
            return other != null && SymbolEqualityComparer.Default.Equals(this.Symbol, other.Symbol) && this.script == other.script;
        }

        public override int GetHashCode()
        {
            return this.script != null ? this.script.GetHashCode() : SymbolEqualityComparer.Default.GetHashCode(this.Symbol);
        }

        public static bool operator ==(Entity left, Entity right)
        {
            return ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);
        }

        public static bool operator !=(Entity left, Entity right)
        {
            return !(left == right);
        }

        public override string ToString()
        {
            return this.GetFullyQualifiedNameString();
        }
    }
}
