/*
 * Models a C# construct for the editing commands in four forms. The forms are a syntax node or a
 * run of statements of a file, a local declared inside another node, a declaration of a compiled
 * assembly known only by its symbol, and a new construct whose text a render delegate produces.
 * The constructors fill the kinds set through AddKinds, and that set decides what Is and As
 * report. ReplaceWith, Append and Prepend take offsets from Start, End and EditNode and hand the
 * file model the text that Insertable lays out. Declaration maps a symbol back to a construct of
 * the solution's files when one declares it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.LanguageFrontend.CSharp
{
    /// <summary>
    /// A construct of the C# construct model. One of a file stands on its syntax node (or on a run of
    /// statements of a block) and on the symbol the compiler gives it; one of a compiled assembly on
    /// its symbol alone; a new one, that a command builds, on its parts, and its code is made from
    /// them when it is read. It is every kind of construct; Is tells which it really is.
    /// </summary>
    internal partial class CSConstruct : IBlock, IReturnStatement, IYieldReturnStatement, IYieldBreakStatement, IVariableDeclaration,
        ILambdaExpression, IMethodInvocation, IMemberUsage, IVariableAccess, ITrue, IFalse, IIdentifier, ITypeName,
        IParameter, IParameters, IArgument, IArguments, ITypeArguments, IMethodTypeParameter, ITypeParameters,
        IModifiers, IDocComment, IAttributes, IMethodDeclaration, IPropertyDeclaration, IAccessor, IClassDeclaration
    {
        /// <summary>
        /// The construct interfaces this construct answers to. Is tests membership here; IConstruct
        /// itself is answered for any existing construct without being stored.
        /// </summary>
        private readonly HashSet<Type> kinds = new HashSet<Type>();
        /// <summary>
        /// False only for a rendered construct built with a null render, so every Is and As on it
        /// fails.
        /// </summary>
        private readonly bool exists;
        private readonly CSCodeModel codeModel;
        private readonly SyntaxNode node;
        /// <summary>
        /// Set only for a run of statements; Start, End and Nodes then come from its first and last
        /// statements, and the constructor gives the run no symbol.
        /// </summary>
        private readonly List<StatementSyntax> statements;
        private readonly ISymbol symbol;
        /// <summary>
        /// Marks a foreach, out or catch variable, whose span is the variable's name location
        /// instead of the node's span.
        /// </summary>
        private readonly bool local;
        /// <summary>
        /// Called on each read of Text or Name, so the text reflects parts set after construction,
        /// such as typeName, expression or items.
        /// </summary>
        private readonly Func<CSConstruct, string> render;
        private string text;
        private IIdentifier identifier;
        private IType type;

        /// <summary>
        /// Parts a new construct is built from. Its render and the members below read them when no
        /// symbol supplies the value.
        /// </summary>
        internal bool isRef;
        internal bool isOut;
        internal ITypeName typeName;
        internal IExpression expression;
        internal List<IConstruct> items = new List<IConstruct>();

        /// <summary>
        /// A construct of the file: the node, or the statements of the block node.
        /// </summary>
        public CSConstruct(CSFile file, SyntaxNode node, List<StatementSyntax> statements)
        {
            this.exists = true;
            this.File = file;
            this.codeModel = file.CodeModel;
            this.node = node;
            this.statements = statements;
            // A statement run gets only the statement kinds; the symbol lookups below need a
            // single node.
            if (statements != null)
            {
                this.AddKinds(typeof(IStatementSequence), typeof(IStatement));
                return;
            }

            // Declarations get their declared symbol. Expressions get the symbol they refer to,
            // falling back to the first candidate when binding failed, so an ambiguous call still
            // maps to a method.
            this.symbol = file.Semantic.GetDeclaredSymbol(node);
            if (this.symbol == null && (node is ExpressionSyntax))
            {
                var info = file.Semantic.GetSymbolInfo(node);
                this.symbol = info.Symbol ?? info.CandidateSymbols.FirstOrDefault();
            }

            // Has to follow the symbol lookup, because AddExpressionKinds decides between type
            // name and expression from the symbol.
            this.AddKinds(node);
        }

        /// <summary>
        /// A local variable that the node declares besides its own construct (the variable of a foreach,
        /// an out variable, the variable of a catch); its span is the variable's name.
        /// </summary>
        public CSConstruct(CSFile file, SyntaxNode node, ILocalSymbol local)
        {
            // Node kinds are not added: the node is the foreach, out argument or catch, and its
            // own kinds would be wrong for the variable.
            this.exists = true;
            this.File = file;
            this.codeModel = file.CodeModel;
            this.node = node;
            this.symbol = local;
            this.local = true;
            this.AddKinds(typeof(IVariableDeclaration));
        }

        /// <summary>
        /// A declaration of a compiled assembly.
        /// </summary>
        private CSConstruct(CSCodeModel codeModel, ISymbol symbol)
        {
            this.exists = true;
            this.codeModel = codeModel;
            this.symbol = symbol;
            var method = symbol as IMethodSymbol;
            // Accessors are tested before other methods, so getters and setters do not count as
            // member declarations. A symbol of any other sort, such as a namespace or a local,
            // gets no kinds and answers only IConstruct.
            if (method != null && (method.MethodKind == MethodKind.PropertyGet || method.MethodKind == MethodKind.PropertySet))
            {
                this.AddKinds(typeof(IAccessor));
            }
            else if (method != null)
            {
                this.AddKinds(typeof(IMethodDeclaration), typeof(IMemberDeclaration));
            }
            else if (symbol is IPropertySymbol)
            {
                this.AddKinds(typeof(IPropertyDeclaration), typeof(IMemberDeclaration));
            }
            else if (symbol is ITypeSymbol)
            {
                this.AddKinds(typeof(IClassDeclaration));
            }
            else if (symbol is IFieldSymbol || symbol is IEventSymbol)
            {
                this.AddKinds(typeof(IMemberDeclaration));
            }
        }

        /// <summary>
        /// A new construct of the kinds, whose code the render makes; one that does not exist without it.
        /// </summary>
        public CSConstruct(Func<CSConstruct, string> render, params Type[] kinds)
        {
            // With a null render the construct does not exist. Its Text then falls through to the
            // symbol branch and returns empty.
            this.exists = render != null;
            this.render = render;
            this.AddKinds(kinds);
        }

        public CSFile File { get; private set; }

        /// <summary>
        /// Where the construct starts and ends in its file's text; -1 for one of no file.
        /// </summary>
        public int Start
        {
            // Tested in this order: a comment's span, then the first statement of a run, then a
            // local's name location, then EditNode. A compiled or new construct has no File, so
            // EditNode is null and the result is -1.
            get { return this.comment.RawKind != 0 ? this.comment.SpanStart : this.statements != null ? this.statements[0].SpanStart : this.local ? this.symbol.Locations[0].SourceSpan.Start : this.EditNode == null ? -1 : this.EditNode.SpanStart; }
        }

        public int End
        {
            // Mirrors Start: for a run, this is the end of its last statement.
            get { return this.comment.RawKind != 0 ? this.comment.Span.End : this.statements != null ? this.statements[this.statements.Count - 1].Span.End : this.local ? this.symbol.Locations[0].SourceSpan.End : this.EditNode == null ? -1 : this.EditNode.Span.End; }
        }

        /// <summary>
        /// The node that stands for the construct in the text: the statement of a variable that it declares alone.
        /// </summary>
        private SyntaxNode EditNode
        {
            get
            {
                if (this.File == null)
                {
                    return null;
                }

                // A declarator's parent is the declaration and its grandparent the statement. For
                // "int a = 1;" the whole statement, semicolon included, stands for the variable.
                // In "int a, b;" each declarator stands for itself.
                var statement = this.node is VariableDeclaratorSyntax ? this.node.Parent.Parent as LocalDeclarationStatementSyntax : null;
                return statement != null && statement.Declaration.Variables.Count == 1 ? statement : this.node;
            }
        }

        public bool Exists
        {
            get { return this.exists; }
        }

        public CodeSpan CodeSpan
        {
            get { return this.File == null ? CodeSpan.None : this.File.Span(this.Start, this.End); }
        }

        public string Text
        {
            get
            {
                // Explicit text wins, then the render. A file construct slices its file's content
                // at the moment of reading. A compiled symbol shows its minimally qualified
                // display string.
                if (this.text != null || this.render != null)
                {
                    return this.text ?? this.render(this);
                }

                if (this.File != null)
                {
                    return this.File.Content.Substring(this.Start, this.End - this.Start);
                }

                return this.symbol == null ? string.Empty : this.symbol.ToDisplayString(SymbolDisplayFormat.MinimallyQualifiedFormat);
            }
        }

        public IConstructLanguage Language
        {
            get { return CSConstructLanguage.Instance; }
        }

        public FileModel FileModel
        {
            get
            {
                if (this.File != null)
                {
                    return this.File.FileModel;
                }

                // A compiled symbol maps to the file model named after its containing assembly;
                // AssemblyFileModel uses an empty name when the assembly is null.
                return this.symbol == null || this.codeModel == null ? null : this.codeModel.AssemblyFileModel(this.symbol.ContainingAssembly);
            }
        }

        public SolutionModel SolutionModel
        {
            get { return this.FileModel == null ? null : this.FileModel.SolutionModel; }
        }

        public bool Is<T>() where T : IConstruct
        {
            return this.exists && (typeof(T) == typeof(IConstruct) || this.kinds.Contains(typeof(T)));
        }

        public T As<T>() where T : IConstruct
        {
            // The cast goes through object because T is an open type parameter. A missing kind
            // yields the language's None instead of a failing cast.
            return this.Is<T>() ? (T)(object)this : this.Language.None<T>();
        }

        public IEnumerable<T> AllChilds<T>() where T : IConstruct
        {
            // DescendantNodesAndSelf starts at each node, so the construct's own node counts too,
            // and a run covers all of its statements. The result is materialized with ToList.
            return this.Nodes.SelectMany(n => n.DescendantNodesAndSelf()).Select(this.File.Of).Where(c => c.Is<T>()).Select(c => c.As<T>()).ToList();
        }

        private IEnumerable<SyntaxNode> Nodes
        {
            // A run yields its statements, a file construct its node, and a construct of no file
            // nothing, so the tree walks over Nodes do nothing for it.
            get { return this.statements ?? (this.File == null ? Enumerable.Empty<SyntaxNode>() : new[] { this.node }); }
        }

        public IMemberDeclaration EnclosingMember()
        {
            // Walks up from the first node, itself included. Method-like declarations cover
            // constructors, operators and destructors; property-like ones cover indexers and
            // events with accessors. Local functions and lambdas are passed over.
            var member = this.Nodes.Take(1).SelectMany(n => n.AncestorsAndSelf()).FirstOrDefault(n => n is BaseMethodDeclarationSyntax || n is BasePropertyDeclarationSyntax);
            return member == null ? this.Language.None<IMemberDeclaration>() : this.File.Of(member);
        }

        public IType FullyQualifiedTypeAtThisLocation(string fullName)
        {
            // Resolves the metadata name, such as a generic name with its `1 arity suffix, against
            // the whole compilation. The construct's position is not taken into account.
            return this.codeModel == null ? CSType.None : CSType.Of(this.codeModel.Compilation.GetTypeByMetadataName(fullName), this.codeModel);
        }

        public IConstructEnumerable<IVariableDeclaration> AllVariablesInScope()
        {
            // Only locals visible at Start come back, because LookupSymbols is asked at that
            // position; each is mapped back to its declaration.
            return new ConstructList<IVariableDeclaration>(this.SymbolsInScope<ILocalSymbol>().Select(s => Declaration(this.codeModel, s).As<IVariableDeclaration>()));
        }

        public IConstructEnumerable<IParameter> AllParametersInScope()
        {
            return new ConstructList<IParameter>(this.SymbolsInScope<IParameterSymbol>().Select(s => Declaration(this.codeModel, s).As<IParameter>()));
        }

        private IEnumerable<T> SymbolsInScope<T>() where T : ISymbol
        {
            // A construct of no file has no position and so nothing in scope.
            return this.File == null ? Enumerable.Empty<T>() : this.File.Semantic.LookupSymbols(this.Start).OfType<T>();
        }

        public void ReplaceWith(IConstruct construct)
        {
            this.ReplaceWith(true, construct);
        }

        public void ReplaceWith(bool format, IConstruct construct)
        {
            // a variable of several takes its part of the declaration: the type before the first,
            // the comma after the others, the semicolon after the last
            var declaration = this.EditNode is VariableDeclaratorSyntax && this.node.Parent.Parent is LocalDeclarationStatementSyntax ? (VariableDeclarationSyntax)this.node.Parent : null;
            // Only declarators that share a statement with others get here, since EditNode already
            // turned a lone declarator into its statement.
            int index = declaration == null ? -1 : declaration.Variables.IndexOf((VariableDeclaratorSyntax)this.node);
            // For "int a, b, c;": replacing a spans from "int" to the first comma, b spans from b
            // to the second comma, and c spans from c to the semicolon, so the remaining
            // declaration stays valid.
            int end = index < 0 ? this.End : index == declaration.Variables.Count - 1 ? declaration.Parent.Span.End : declaration.Variables.GetSeparator(index).Span.End;
            this.FileModel.Edit(index == 0 ? declaration.Parent.SpanStart : this.Start, end, this.Insertable(construct), false);
        }

        public void Append(IConstruct construct)
        {
            this.Append(true, true, construct);
        }

        public void Append(bool format, bool onNewLine, IConstruct construct)
        {
            // Uses one newline, or two after a member declaration so that members stay apart by a
            // blank line. The new code takes the indentation of the construct's own line.
            string separator = this.File.NewLine + (this.Is<IMemberDeclaration>() ? this.File.NewLine : string.Empty);
            this.FileModel.Edit(this.AppendAt, this.AppendAt, separator + this.File.Indentation(this.Start) + this.Insertable(construct), true);
        }

        /// <summary>
        /// Where code appended to the construct goes: after the comment that ends the construct's line
        /// (its last token's trailing trivia, up to the line's end), else, and in a textual copy, at its end.
        /// </summary>
        private int AppendAt
        {
            get
            {
                // In a textual copy the trivia lookup is skipped and the code goes right at End.
                if (this.FileModel.IsMakingTextualCopy)
                {
                    return this.End;
                }

                // End - 1 falls inside the construct's last token; Max keeps the position from
                // going negative.
                var token = this.File.Root.FindToken(Math.Max(0, this.End - 1));
                var comment = token.TrailingTrivia.LastOrDefault(t => t.IsKind(SyntaxKind.SingleLineCommentTrivia) || t.IsKind(SyntaxKind.MultiLineCommentTrivia));
                bool lineEnds = token.TrailingTrivia.Any(t => t.IsKind(SyntaxKind.EndOfLineTrivia)) || token.GetNextToken().RawKind == 0;
                // For "x = 1; // note" followed by a newline, the ";" token ends at End, the
                // comment trails it and the line ends. So appended code goes after "// note"
                // instead of tearing the comment off its line. A token with no next token counts
                // as ending its line.
                return token.Span.End == this.End && comment.RawKind != 0 && lineEnds ? comment.Span.End : this.End;
            }
        }

        public void Prepend(bool format, bool onNewLine, IConstruct construct)
        {
            // The new code, a newline, then the indentation of this construct's line, so the
            // construct keeps its column one line down.
            this.FileModel.Edit(this.Start, this.Start, this.Insertable(construct) + this.File.NewLine + this.File.Indentation(this.Start), false);
        }

        /// <summary>
        /// The code of the construct as it goes into the file here: a new statement or member laid out,
        /// and its lines after the first indented as the line it goes to.
        /// </summary>
        private string Insertable(IConstruct construct)
        {
            string code;
            // CSType.place holds this insertion place while construct.Text renders and is read
            // during rendering. The finally clears it even when the render throws, so a later
            // render never sees this place.
            CSType.place = this;
            try
            {
                code = construct.Text;
            }
            finally
            {
                CSType.place = null;
            }

            var built = construct as CSConstruct;
            // Only rendered statements and members are parsed and laid out with four-space
            // indents. Expressions, fixed text and file constructs keep their text. Code that
            // parses with diagnostics is kept as rendered.
            if (built != null && built.render != null && !built.Is<IExpression>())
            {
                var parsed = construct.Is<IMemberDeclaration>() ? SyntaxFactory.ParseMemberDeclaration(code) : (SyntaxNode)SyntaxFactory.ParseStatement(code);
                if (parsed != null && !parsed.ContainsDiagnostics)
                {
                    code = parsed.NormalizeWhitespace("    ", "\n").ToFullString();
                }
            }

            // CRLFs are folded before splitting, and the lines are rejoined with the file's
            // newline. The first line lands where the edit starts, so only later non-empty lines
            // get this line's indentation. Example: "if (x)\n{\n}" placed on a line indented by 8
            // spaces becomes "if (x)", then 8 spaces and "{", then 8 spaces and "}".
            var lines = code.Replace("\r\n", "\n").Split('\n');
            return string.Join(this.File.NewLine, lines.Select((line, i) => i == 0 || line.Length == 0 ? line : this.File.Indentation(this.Start) + line));
        }

        /// <summary>
        /// A new construct of the same kinds with the code.
        /// </summary>
        public CSConstruct CopyWithText(string code)
        {
            // The render ignores its argument, so the copy has fixed text and no file, symbol or
            // parts.
            return new CSConstruct(c => code, this.kinds.ToArray());
        }

        private void AddKinds(params Type[] types)
        {
            foreach (var kind in types)
            {
                this.kinds.Add(kind);
            }
        }

        private void AddKinds(SyntaxNode syntax)
        {
            // The first chain picks the node's own kind, the second adds the statement, member or
            // expression layer, and AddAnalyzedKinds adds the analyzer kinds last. A declarator is
            // a variable declaration only inside a local declaration statement, not in a field.
            if (syntax is BlockSyntax)
            {
                this.AddKinds(typeof(IBlock), typeof(IStatementSequence));
            }
            else if (syntax is ReturnStatementSyntax)
            {
                this.AddKinds(typeof(IReturnStatement));
            }
            else if (syntax is YieldStatementSyntax)
            {
                this.AddKinds(syntax.IsKind(SyntaxKind.YieldReturnStatement) ? typeof(IYieldReturnStatement) : typeof(IYieldBreakStatement));
            }
            else if (syntax is VariableDeclaratorSyntax && syntax.Parent.Parent is LocalDeclarationStatementSyntax)
            {
                this.AddKinds(typeof(IVariableDeclaration), typeof(IStatement));
            }
            else if (syntax is ParameterSyntax)
            {
                this.AddKinds(typeof(IParameter));
            }
            else if (syntax is MethodDeclarationSyntax)
            {
                this.AddKinds(typeof(IMethodDeclaration));
            }
            else if (syntax is PropertyDeclarationSyntax)
            {
                this.AddKinds(typeof(IPropertyDeclaration));
            }
            else if (syntax is AccessorDeclarationSyntax)
            {
                this.AddKinds(typeof(IAccessor));
            }
            else if (syntax is BaseTypeDeclarationSyntax)
            {
                this.AddKinds(typeof(IClassDeclaration));
            }

            // A declarator is not a statement node, which is why its branch above adds IStatement
            // itself.
            if (syntax is StatementSyntax)
            {
                this.AddKinds(typeof(IStatement));
            }
            else if (syntax is BaseMethodDeclarationSyntax || syntax is BasePropertyDeclarationSyntax)
            {
                this.AddKinds(typeof(IMemberDeclaration));
            }
            else if (syntax is ExpressionSyntax)
            {
                this.AddExpressionKinds((ExpressionSyntax)syntax);
            }

            this.AddAnalyzedKinds(syntax);
        }

        private void AddExpressionKinds(ExpressionSyntax syntax)
        {
            // A name bound to a type or a namespace is no expression. Neither is a type syntax
            // with no symbol, which includes any unresolved identifier, since identifier names are
            // type syntax. Only type symbols get ITypeName.
            if (this.symbol is ITypeSymbol || this.symbol is INamespaceSymbol || syntax is TypeSyntax && this.symbol == null)
            {
                if (this.symbol is ITypeSymbol)
                {
                    this.AddKinds(typeof(ITypeName));
                }

                return;
            }

            this.AddKinds(typeof(IExpression));
            if (syntax is InvocationExpressionSyntax)
            {
                this.AddKinds(typeof(IMethodInvocation));
            }
            else if (syntax is LambdaExpressionSyntax)
            {
                this.AddKinds(typeof(ILambdaExpression));
            }
            else if (syntax.IsKind(SyntaxKind.TrueLiteralExpression))
            {
                this.AddKinds(typeof(ITrue));
            }
            else if (syntax.IsKind(SyntaxKind.FalseLiteralExpression))
            {
                this.AddKinds(typeof(IFalse));
            }
            else if (syntax is IdentifierNameSyntax && (this.symbol is ILocalSymbol || this.symbol is IParameterSymbol))
            {
                this.AddKinds(typeof(IVariableAccess));
            }
            else if (syntax is SimpleNameSyntax && (this.symbol is IMethodSymbol || this.symbol is IPropertySymbol || this.symbol is IFieldSymbol || this.symbol is IEventSymbol) || syntax is ThisExpressionSyntax)
            {
                this.AddKinds(typeof(IMemberUsage));
            }
        }

        /// <summary>
        /// The declaration of the symbol: the construct of its node when a file of the solution declares
        /// it, else the symbol's own.
        /// </summary>
        public static CSConstruct Declaration(CSCodeModel codeModel, ISymbol symbol)
        {
            // An extension method called in reduced form maps to its static definition, and a
            // generic instantiation maps to its original definition, so each maps to the one
            // declaration in source or metadata.
            symbol = (symbol is IMethodSymbol && ((IMethodSymbol)symbol).ReducedFrom != null ? ((IMethodSymbol)symbol).ReducedFrom : symbol).OriginalDefinition;
            var reference = symbol.DeclaringSyntaxReferences.FirstOrDefault();
            // FileOf gives null for trees outside this code model, which sends metadata symbols to
            // the symbol-only constructor.
            var file = reference == null ? null : codeModel.FileOf(reference.SyntaxTree);
            if (file == null)
            {
                return new CSConstruct(codeModel, symbol);
            }

            var syntax = reference.GetSyntax();
            // A local declared by a foreach, catch, out variable or pattern is not a declarator of
            // a local declaration statement, so it gets the local-variable constructor.
            return symbol is ILocalSymbol && !(syntax.Parent.Parent is LocalDeclarationStatementSyntax) ? new CSConstruct(file, syntax, (ILocalSymbol)symbol) : file.Of(syntax);
        }

        private CSType TypeOf(ITypeSymbol typeSymbol)
        {
            return CSType.Of(typeSymbol, this.codeModel);
        }

        #region Names and types

        public string Name
        {
            get
            {
                // A new construct's name is its rendered text. A symbol's name keeps only what
                // follows the last dot, so an explicit implementation named I.M gives M.
                if (this.render != null || this.text != null)
                {
                    return this.text ?? this.render(this);
                }

                string name = this.symbol == null ? string.Empty : this.symbol.Name;
                return name.Substring(name.LastIndexOf('.') + 1);
            }
        }

        public IIdentifier Chain()
        {
            return this;
        }

        void ITypeName.Chain()
        {
        }

        public IIdentifier Identifier
        {
            // An identifier that was set wins. Otherwise a construct with a symbol makes one from
            // Name, and runs, new constructs and placeholders get None.
            get { return this.identifier ?? (this.exists && this.symbol != null ? this.Language.Identifier(this.Name) : this.Language.None<IIdentifier>()); }
            set { this.identifier = value; }
        }

        public IType Type
        {
            get
            {
                // Checked in this order: an explicit type, a new construct's type name, the
                // declared type of a local, parameter or property, a type symbol itself, and the
                // type of an expression. The expression's converted type is used when it has no
                // type of its own, as with a lambda. Otherwise MemberType gives a method's return
                // type.
                if (this.type != null || this.render != null)
                {
                    return this.type ?? (this.typeName == null ? CSType.None : this.typeName.Type);
                }

                if (this.symbol is ILocalSymbol || this.symbol is IParameterSymbol || this.symbol is IPropertySymbol)
                {
                    return this.TypeOf(this.symbol is ILocalSymbol ? ((ILocalSymbol)this.symbol).Type : this.symbol is IParameterSymbol ? ((IParameterSymbol)this.symbol).Type : ((IPropertySymbol)this.symbol).Type);
                }

                if (this.symbol is ITypeSymbol)
                {
                    return this.TypeOf((ITypeSymbol)this.symbol);
                }

                if (this.node is ExpressionSyntax)
                {
                    var info = this.File.Semantic.GetTypeInfo(this.node);
                    return this.TypeOf(info.Type ?? info.ConvertedType);
                }

                return this.MemberType();
            }

            set
            {
                this.type = value;
            }
        }

        public ITypeName TypeName
        {
            // Member declarations take their declared return or property type directly instead of
            // going through Type.
            get { return this.typeName ?? this.Language.TypeName(this.Is<IMemberDeclaration>() ? this.MemberType() : this.Type); }
        }

        public IExpression InitExpression
        {
            get
            {
                var declarator = this.node as VariableDeclaratorSyntax;
                if (declarator != null)
                {
                    // A declarator without an initializer yields None; the explicit expression is
                    // used only by constructs that are not declarators.
                    return declarator.Initializer == null ? this.Language.None<IExpression>() : this.File.Of(declarator.Initializer.Value).As<IExpression>();
                }

                return this.expression ?? this.Language.None<IExpression>();
            }
        }

        public IExpression Expression
        {
            get
            {
                // "return;" and "yield break;" carry no value, so they fall back to the explicit
                // expression, then to None.
                var value = this.node is ReturnStatementSyntax ? ((ReturnStatementSyntax)this.node).Expression : this.node is YieldStatementSyntax ? ((YieldStatementSyntax)this.node).Expression : null;
                return value != null ? this.File.Of(value).As<IExpression>() : this.expression ?? this.Language.None<IExpression>();
            }
        }

        public bool IsRef
        {
            // A parameter symbol's ref kind decides; any other construct uses the flag a command
            // set.
            get { return this.symbol is IParameterSymbol ? ((IParameterSymbol)this.symbol).RefKind == RefKind.Ref : this.isRef; }
            set { this.isRef = value; }
        }

        public bool IsOut
        {
            get { return this.symbol is IParameterSymbol ? ((IParameterSymbol)this.symbol).RefKind == RefKind.Out : this.isOut; }
        }

        #endregion

        #region Statements

        public IStatement ParentStatement
        {
            get
            {
                // Starts from the parent, so the construct itself is skipped even when it is a
                // statement. For a run this starts at its block, which is itself a statement.
                var parent = this.Nodes.Take(1).Select(n => n.Parent).SelectMany(n => n.AncestorsAndSelf()).OfType<StatementSyntax>().FirstOrDefault();
                return parent == null ? this.Language.None<IStatement>() : this.File.Of(parent);
            }
        }

        public IEnumerable<IStatement> ChildStatements
        {
            get
            {
                // A run gives its statements, a block its statements, and anything else an empty
                // list.
                var list = this.statements ?? (this.node is BlockSyntax ? ((BlockSyntax)this.node).Statements.ToList() : new List<StatementSyntax>());
                return list.Select(s => (IStatement)this.File.Of(s)).ToList();
            }
        }

        public IEnumerable<T> AllChildStatements<T>() where T : IStatement
        {
            var all = new List<CSConstruct>();
            foreach (var statement in this.Nodes.SelectMany(n => n.DescendantNodesAndSelf()).OfType<StatementSyntax>())
            {
                var local = statement as LocalDeclarationStatementSyntax;
                // A local declaration contributes one construct per declarator, because each
                // declared variable is a statement of its own.
                all.AddRange(local == null ? new[] { this.File.Of(statement) } : local.Declaration.Variables.Select(this.File.Of));
            }

            return all.Where(c => c.Is<T>()).Select(c => c.As<T>()).ToList();
        }

        /// <summary>
        /// The statements that leave the run: jumps to outside it, and its yield statements.
        /// </summary>
        public IEnumerable<IStatement> LeavingJumps()
        {
            // Needs a run, whose first and last statements bound the region. A failed analysis
            // gives no exit points. Yield statements come from the syntax, skipping nested
            // anonymous and local functions, and Distinct drops any yield already found as an exit
            // point.
            var flow = this.File.Semantic.AnalyzeControlFlow(this.statements[0], this.statements[this.statements.Count - 1]);
            var jumps = flow.Succeeded ? flow.ExitPoints.ToList() : new List<SyntaxNode>();
            jumps.AddRange(this.statements.SelectMany(s => s.DescendantNodesAndSelf(n => !(n is AnonymousFunctionExpressionSyntax || n is LocalFunctionStatementSyntax))).OfType<YieldStatementSyntax>());
            return jumps.Distinct().Select(j => (IStatement)this.File.Of(j)).ToList();
        }

        /// <summary>
        /// The names of the variables that the run assigns on every path without reading the value they had before it.
        /// </summary>
        public IEnumerable<string> AssignedWithoutValueFlowingIn()
        {
            // For "x = 1; y = x + z;": x and y are always assigned, x's value does not flow in
            // because it is assigned first, and z flows in but is not assigned. The result is x,
            // y.
            var flow = this.File.Semantic.AnalyzeDataFlow(this.statements[0], this.statements[this.statements.Count - 1]);
            return flow.Succeeded ? flow.AlwaysAssigned.Except(flow.DataFlowsIn).Select(s => s.Name).ToList() : new List<string>();
        }

        public static bool DoAllCodePathsReturn(CSConstruct first, CSConstruct last)
        {
            // True only when the end is unreachable, at least one return exists and every exit is
            // a return. A region ending in a throw with no return, or one containing a break out
            // of it, gives false.
            var flow = first.File.Semantic.AnalyzeControlFlow((StatementSyntax)first.EditNode, (StatementSyntax)last.EditNode);
            return flow.Succeeded && !flow.EndPointIsReachable && flow.ReturnStatements.Any() && flow.ExitPoints.All(e => e is ReturnStatementSyntax);
        }

        public void AddUsingDirectiveIfNeeded(string namespaceName)
        {
            var root = (CompilationUnitSyntax)this.File.Root;
            // Checks the top-level directives and those of any namespace around the construct.
            // Aliased directives do not count.
            var usings = root.Usings.Concat(this.Nodes.Take(1).SelectMany(n => n.Ancestors()).OfType<BaseNamespaceDeclarationSyntax>().SelectMany(n => n.Usings));
            // AddedUsings records what this file already had inserted, so a repeated request adds
            // nothing even though the tree does not show the earlier insertion.
            if (usings.Any(u => u.Alias == null && u.Name.ToString() == namespaceName) || !this.File.AddedUsings.Add(namespaceName))
            {
                return;
            }

            string directive = "using " + namespaceName + ";";
            if (root.Usings.Count > 0)
            {
                // Each new directive goes on a new line after the last top-level directive.
                int end = root.Usings[root.Usings.Count - 1].Span.End;
                this.FileModel.Edit(end, end, this.File.NewLine + directive, false);
            }
            else
            {
                // the first one added with the blank line that separates the directives from the code
                this.FileModel.Edit(0, 0, directive + this.File.NewLine + (this.File.AddedUsings.Count == 1 ? this.File.NewLine : string.Empty), true);
            }
        }

        #endregion

        #region Variable accesses and member usages

        public IVariableDeclaration UsedVariable
        {
            // Only accesses to locals resolve. Declaration finds the declarator, or the local
            // construct for foreach, catch and out variables.
            get { return this.symbol is ILocalSymbol && this.Is<IVariableAccess>() ? Declaration(this.codeModel, this.symbol).As<IVariableDeclaration>() : this.Language.None<IVariableDeclaration>(); }
        }

        public IParameter UsedParameter
        {
            // A parameter with no declaring syntax, such as a setter's implicit value, gives None;
            // IsValueParameterAccess tells that case apart.
            get { return this.symbol is IParameterSymbol && this.symbol.DeclaringSyntaxReferences.Any() && this.Is<IVariableAccess>() ? Declaration(this.codeModel, this.symbol).As<IParameter>() : this.Language.None<IParameter>(); }
        }

        public bool IsValueParameterAccess
        {
            get { return this.symbol is IParameterSymbol && this.symbol.IsImplicitlyDeclared && this.symbol.Name == "value"; }
        }

        /// <summary>
        /// The left side of a plain "=" is only written, while that of a compound assignment such
        /// as "x += 1" is also read. An out argument is not read. Everything else, ref arguments
        /// included, is read.
        /// </summary>
        public bool IsReadAccessed()
        {
            var assignment = this.node.Parent as AssignmentExpressionSyntax;
            var argument = this.node.Parent as ArgumentSyntax;
            return assignment != null && assignment.Left == this.node ? !assignment.IsKind(SyntaxKind.SimpleAssignmentExpression) : argument == null || !argument.RefKindKeyword.IsKind(SyntaxKind.OutKeyword);
        }

        public bool IsWriteAccessed()
        {
            var parent = this.node.Parent;
            var assignment = parent as AssignmentExpressionSyntax;
            var argument = parent as ArgumentSyntax;
            // Assignments of any kind, increments, decrements, and any argument with a ref-kind
            // keyword count as writes.
            return assignment != null && assignment.Left == this.node ||
                parent.IsKind(SyntaxKind.PreIncrementExpression) || parent.IsKind(SyntaxKind.PreDecrementExpression) ||
                parent.IsKind(SyntaxKind.PostIncrementExpression) || parent.IsKind(SyntaxKind.PostDecrementExpression) ||
                argument != null && !argument.RefKindKeyword.IsKind(SyntaxKind.None);
        }

        /// <summary>
        /// The member used; for <c>this</c>, the member it is in, whose instance it uses.
        /// </summary>
        public IMemberDeclaration UsedMember
        {
            // Other usages resolve through Declaration, so a solution member maps to its declaring
            // node and a compiled one to its symbol.
            get { return this.node is ThisExpressionSyntax ? this.EnclosingMember() : this.symbol != null && this.Is<IMemberUsage>() ? Declaration(this.codeModel, this.symbol).As<IMemberDeclaration>() : this.Language.None<IMemberDeclaration>(); }
        }

        #endregion

        #region Members

        public bool IsStatic()
        {
            return this.symbol != null && this.symbol.IsStatic;
        }

        public bool IsPublic()
        {
            return this.symbol != null && this.symbol.DeclaredAccessibility == Accessibility.Public;
        }

        public bool IsProtected()
        {
            // Protected internal and private protected both count as protected.
            return this.symbol != null && (this.symbol.DeclaredAccessibility == Accessibility.Protected || this.symbol.DeclaredAccessibility == Accessibility.ProtectedOrInternal || this.symbol.DeclaredAccessibility == Accessibility.ProtectedAndInternal);
        }

        public bool IsInternal()
        {
            return this.symbol != null && this.symbol.DeclaredAccessibility == Accessibility.Internal;
        }

        public bool IsPrivate()
        {
            return this.symbol != null && this.symbol.DeclaredAccessibility == Accessibility.Private;
        }

        public bool IsVisibleTo(IConstruct location)
        {
            var construct = location as CSConstruct;
            // Without a symbol, or without a file location to test from, the member counts as
            // visible. Otherwise the accessibility check runs at the location's start.
            return this.symbol == null || construct == null || construct.File == null || construct.File.Semantic.IsAccessible(construct.Start, this.symbol);
        }

        public IType MemberType()
        {
            var method = this.symbol as IMethodSymbol;
            var property = this.symbol as IPropertySymbol;
            return method != null ? this.TypeOf(method.ReturnType) : property != null ? this.TypeOf(property.Type) : CSType.None;
        }

        public IType BoolTypeAtThisLocation()
        {
            // Special types come from the compilation, so they are the same at every location.
            return this.TypeOf(this.codeModel.Compilation.GetSpecialType(SpecialType.System_Boolean));
        }

        public IType VoidTypeAtThisLocation()
        {
            return this.TypeOf(this.codeModel.Compilation.GetSpecialType(SpecialType.System_Void));
        }

        public ITypeParameters TypeParameters
        {
            get
            {
                var method = this.symbol as IMethodSymbol;
                // Built anew on each read from the method symbol. Each type parameter becomes a
                // new construct named after it with its type set, and a non-method gives an empty
                // list.
                var parameters = method == null ? new List<IMethodTypeParameter>() : method.TypeParameters.Select(t =>
                {
                    var parameter = (CSConstruct)this.Language.MethodTypeParameter(this.Language.Identifier(t.Name));
                    parameter.Type = this.TypeOf(t);
                    return (IMethodTypeParameter)parameter;
                }).ToList();
                return this.Language.MethodTypeParameters(parameters);
            }
        }

        public IParameters Parameters
        {
            get
            {
                var method = this.symbol as IMethodSymbol;
                // Copies each parameter into a new construct with its ref and out flags, the third
                // flag false and no default value expression.
                var parameters = method == null ? new List<IParameter>() : method.Parameters.Select(p => this.Language.Parameter(
                    p.RefKind == RefKind.Ref, p.RefKind == RefKind.Out, false, this.Language.TypeName(this.TypeOf(p.Type)), this.Language.Identifier(p.Name), this.Language.None<IExpression>())).ToList();
                return this.Language.Parameters(parameters);
            }
        }

        IEnumerable<IParameter> IParameters.Parameters
        {
            // Through the interface, a new parameter list answers from items instead of from the
            // symbol.
            get { return this.items.Cast<IParameter>(); }
        }

        IEnumerable<IMethodTypeParameter> ITypeParameters.TypeParameters
        {
            get { return this.items.Cast<IMethodTypeParameter>(); }
        }

        public bool IsExplicitInterfaceImplementation
        {
            get { return this.ImplementedInterface.Exists; }
        }

        public ITypeName ImplementedInterface
        {
            get
            {
                var method = this.symbol as IMethodSymbol;
                var property = this.symbol as IPropertySymbol;
                // Only the first explicitly implemented member counts, and the result names its
                // interface.
                var implemented = method != null ? (ISymbol)method.ExplicitInterfaceImplementations.FirstOrDefault() : property != null ? property.ExplicitInterfaceImplementations.FirstOrDefault() : null;
                return implemented == null ? this.Language.None<ITypeName>() : this.Language.TypeName(this.TypeOf(implemented.ContainingType));
            }
        }

        public IEnumerable<IAccessor> Accessors
        {
            get
            {
                var property = this.symbol as IPropertySymbol;
                // The getter comes before the setter, each only when present. Solution accessors
                // map to their syntax, and others to symbol constructs.
                return property == null ? new List<IAccessor>() : new[] { property.GetMethod, property.SetMethod }.Where(a => a != null).Select(a => (IAccessor)Declaration(this.codeModel, a)).ToList();
            }
        }

        public IAccessor Getter()
        {
            var property = this.symbol as IPropertySymbol;
            return property == null || property.GetMethod == null ? this.Language.None<IAccessor>() : Declaration(this.codeModel, property.GetMethod);
        }

        public bool IsGetter
        {
            get { var method = this.symbol as IMethodSymbol; return method != null && method.MethodKind == MethodKind.PropertyGet; }
        }

        #endregion

        public override bool Equals(object obj)
        {
            var other = obj as CSConstruct;
            // File constructs compare by file, span and node kind, so two constructs built
            // separately for one node are equal. Constructs of no file are equal only when neither
            // is rendered and both stand on the same symbol.
            if (other == null || ReferenceEquals(this, other))
            {
                return other != null;
            }

            if (this.File != null)
            {
                return other.File == this.File && this.Start == other.Start && this.End == other.End && this.node.RawKind == other.node.RawKind;
            }

            return this.render == null && other.render == null && this.symbol != null && SymbolEqualityComparer.Default.Equals(this.symbol, other.symbol);
        }

        public override int GetHashCode()
        {
            // File constructs hash by span, as Equals requires equal spans. Rendered constructs
            // use reference hashing, because Equals makes them equal only to themselves.
            return this.File != null ? this.Start ^ (this.End << 8) : this.symbol != null && this.render == null ? SymbolEqualityComparer.Default.GetHashCode(this.symbol) : base.GetHashCode();
        }

        public override string ToString()
        {
            return this.Text;
        }
    }
}
