using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Exceptions;

namespace Telerik.JustCode.CommonLanguageModel.Core
{
    /// <summary>
    /// What the nodes of a code tree stand for: the classtype a class declaration declares and the
    /// entity an identifier refers to. The answers come from the compiled view of the file's text
    /// (its language's type system), found by the node's position; a tree whose language has no type
    /// system has none. The root of a JavaScript code tree declares the script file as the classtype of
    /// the tests it holds.
    /// </summary>
    public partial class SyntaxTree
    {
        private SemanticContext semantics;
        private Microsoft.CodeAnalysis.SyntaxTree compiledTree;

        /// <summary>
        /// Binds the tree to the compiled view of its file's current text.
        /// </summary>
        public void Analyze()
        {
            if (this.semantics == null)
            {
                var typeSystem = this.GetLanguage().GetTypeSystem();
                this.semantics = typeSystem == null ? null : typeSystem.GetSemanticContext(this.GetFile());
                this.compiledTree = this.semantics == null ? null : this.semantics.GetTree(this.GetFile());
            }
        }

        public bool IsIdentifierNode(Node node)
        {
            return this.GetIdentifier(node) != 0;
        }

        public bool IsClassDeclarationNode(Node node)
        {
            return this.IsScriptRoot(node) || this.GetDeclarationSyntax(node) != null;
        }

        public Classtype GetClasstype(Node node)
        {
            if (this.IsScriptRoot(node))
            {
                return new Classtype(this.GetFile(), this.GetLanguage());
            }

            var declaration = this.GetDeclarationSyntax(node);
            var symbol = declaration == null ? null : this.semantics.GetModel(this.compiledTree).GetDeclaredSymbol(declaration) as INamedTypeSymbol;
            if (symbol == null)
            {
                throw new UnknownEntityException("No classtype is declared at " + this.GetCodeSpan(node));
            }

            return new Classtype(symbol, this.semantics);
        }

        /// <summary>
        /// What the identifier node refers to; None when it is no reference or cannot be resolved.
        /// </summary>
        public ReferenceKind GetAttrReferenceKind(Node node)
        {
            SyntaxNode name;
            var symbol = this.GetReferencedSymbol(node, out name);
            if (symbol == null)
            {
                return ReferenceKind.None;
            }

            switch (symbol.Kind)
            {
                case SymbolKind.Field:
                case SymbolKind.Event:
                    return ReferenceKind.StaticReferenceField;
                case SymbolKind.Property:
                    return ReferenceKind.StaticReferenceProperty;
                case SymbolKind.Local:
                    return ReferenceKind.LocalVariable;
                case SymbolKind.Parameter:
                    return ReferenceKind.Parameter;
                case SymbolKind.Namespace:
                    return ReferenceKind.Namespace;
                case SymbolKind.TypeParameter:
                    return ReferenceKind.GenericParameter;
                case SymbolKind.NamedType:
                    return SyntaxFactory.GetStandaloneExpression((ExpressionSyntax)name).Parent is ObjectCreationExpressionSyntax ? ReferenceKind.OperatorNew : ReferenceKind.Type;
                case SymbolKind.Method:
                    var call = name.Parent is MemberAccessExpressionSyntax && ((MemberAccessExpressionSyntax)name.Parent).Name == name ? name.Parent : name;
                    if (!(call.Parent is InvocationExpressionSyntax))
                    {
                        return ReferenceKind.Delegate;
                    }

                    if (((IMethodSymbol)symbol).MethodKind == MethodKind.Constructor)
                    {
                        return ReferenceKind.OperatorNew;
                    }

                    return symbol.IsStatic ? (((IMethodSymbol)symbol).IsGenericMethod ? ReferenceKind.StaticGenericReferenceMethod : ReferenceKind.StaticReferenceMethod) : ReferenceKind.InstanceMethod;
                default:
                    return ReferenceKind.None;
            }
        }

        /// <summary>
        /// The entity the identifier node refers to: a member, a type or a namespace; null when none.
        /// </summary>
        public Entity GetAttrReferenceEntity(Node node)
        {
            SyntaxNode name;
            return this.semantics == null ? null : this.semantics.GetEntity(this.GetReferencedSymbol(node, out name));
        }

        /// <summary>
        /// The node that qualifies a member access's name (the expression before the dot); None when
        /// the name is not qualified.
        /// </summary>
        public Node GetAttrReferenceNode(Node node)
        {
            var dot = this.GetLeftSisterNode(node);
            return dot == Node.None ? Node.None : this.GetLeftSisterNode(dot);
        }

        private ISymbol GetReferencedSymbol(Node node, out SyntaxNode name)
        {
            name = null;
            this.Analyze();
            if (this.compiledTree == null || !this.IsIdentifierNode(node))
            {
                return null;
            }

            int position = this.semantics.GetPosition(this.compiledTree, this.GetStartLocation(node));
            var token = this.compiledTree.GetRoot().FindToken(position);
            name = token.Parent as SimpleNameSyntax;
            if (name == null || !token.IsKind(SyntaxKind.IdentifierToken))
            {
                return null;
            }

            var info = this.semantics.GetModel(this.compiledTree).GetSymbolInfo(name);
            return info.Symbol ?? info.CandidateSymbols.FirstOrDefault();
        }

        private bool IsScriptRoot(Node node)
        {
            return node == this.GetRootNode() && this.GetLanguage().GetNameString() == LanguageNames.JavaScript;
        }

        private TypeDeclarationSyntax GetDeclarationSyntax(Node node)
        {
            this.Analyze();
            if (this.compiledTree == null || this.IsSyntheticNode(node))
            {
                return null;
            }

            var span = this.GetCodeSpan(node);
            int start = this.semantics.GetPosition(this.compiledTree, span.StartLocation);
            int end = this.semantics.GetPosition(this.compiledTree, span.EndLocation);
            var declaration = this.compiledTree.GetRoot().FindToken(start).Parent.AncestorsAndSelf().OfType<TypeDeclarationSyntax>().FirstOrDefault();
            return declaration != null && (declaration is ClassDeclarationSyntax || declaration is StructDeclarationSyntax)
                && declaration.SpanStart == start && declaration.Span.End == end ? declaration : null;
        }
    }
}
