/*
 * Gives constructs the kinds that analyzers look for, and the members those kinds need. A
 * construct on a node gets these kinds from AddAnalyzedKinds, which the node constructor's
 * AddKinds calls last. A comment construct is built from trivia by CommentsOf and keeps that
 * trivia in comment. Start, End and Text in the other part test comment first. EnclosingClass, the
 * thrown expression and the created type reach other constructs through the file's Of.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.LanguageFrontend.CSharp
{
    /// <summary>
    /// The constructs the analyzers read: declarations with the type that holds them, throw
    /// statements, object creations, string literals, and the comments of a file (which stand on their
    /// text, not on a node).
    /// </summary>
    internal partial class CSConstruct : IDeclaration, IConstructorDeclaration, IIndexerDeclaration, IThrowStatement, IObjectCreation,
        IStringLiteral, ISingleLineComment, IMultiLineComment
    {
        /// <summary>
        /// The default value, whose RawKind is 0, marks every construct that is not a comment;
        /// Start and End test RawKind to tell the two apart.
        /// </summary>
        private readonly SyntaxTrivia comment;

        /// <summary>
        /// A comment of the file.
        /// </summary>
        private CSConstruct(CSFile file, SyntaxTrivia comment)
        {
            this.exists = true;
            this.File = file;
            this.codeModel = file.CodeModel;
            this.comment = comment;
            // Single-line comment trivia gets ISingleLineComment; any other trivia gets
            // IMultiLineComment, and CommentsOf passes in only multi-line comments besides
            // single-line ones.
            this.AddKinds(comment.IsKind(SyntaxKind.SingleLineCommentTrivia) ? typeof(ISingleLineComment) : typeof(IMultiLineComment));
        }

        /// <summary>
        /// The // and /* */ comments of the file, in their order.
        /// </summary>
        public static IEnumerable<CSConstruct> CommentsOf(CSFile file)
        {
            // Enumerated lazily, so each enumeration walks every trivia of the root again and
            // builds new construct objects. Doc comments have trivia kinds of their own and are
            // left out.
            return file.Root.DescendantTrivia()
                .Where(t => t.IsKind(SyntaxKind.SingleLineCommentTrivia) || t.IsKind(SyntaxKind.MultiLineCommentTrivia))
                .Select(t => new CSConstruct(file, t));
        }

        private void AddAnalyzedKinds(SyntaxNode syntax)
        {
            // These kinds come on top of what AddKinds already gave, so a declaration here can
            // also be a member or class declaration.
            if (syntax is BaseTypeDeclarationSyntax || syntax is BaseMethodDeclarationSyntax || syntax is BasePropertyDeclarationSyntax)
            {
                this.AddKinds(typeof(IDeclaration));
            }

            // At most one branch applies. String literals are told apart by kind, because one
            // literal node type covers every literal.
            if (syntax is ConstructorDeclarationSyntax)
            {
                this.AddKinds(typeof(IConstructorDeclaration));
            }
            else if (syntax is IndexerDeclarationSyntax)
            {
                this.AddKinds(typeof(IIndexerDeclaration));
            }
            else if (syntax is ThrowStatementSyntax)
            {
                this.AddKinds(typeof(IThrowStatement));
            }
            else if (syntax is ObjectCreationExpressionSyntax)
            {
                this.AddKinds(typeof(IObjectCreation));
            }
            else if (syntax.IsKind(SyntaxKind.StringLiteralExpression))
            {
                this.AddKinds(typeof(IStringLiteral));
            }
        }

        /// <summary>
        /// Ancestors leaves out the node itself, so a type declaration's enclosing class is the
        /// type around it. Struct, interface and enum declarations count as well. A construct with
        /// no node, such as a comment or a compiled symbol, gets None.
        /// </summary>
        public IClassDeclaration EnclosingClass
        {
            get
            {
                var type = this.node == null ? null : this.node.Ancestors().OfType<BaseTypeDeclarationSyntax>().FirstOrDefault();
                return type == null ? this.Language.None<IClassDeclaration>() : this.File.Of(type).As<IClassDeclaration>();
            }
        }

        /// <summary>
        /// Only reached through IThrowStatement, so the node is a throw statement. A bare rethrow
        /// (throw;) has no expression and yields None.
        /// </summary>
        IExpression IThrowStatement.Expression
        {
            get
            {
                var thrown = ((ThrowStatementSyntax)this.node).Expression;
                return thrown == null ? this.Language.None<IExpression>() : this.File.Of(thrown).As<IExpression>();
            }
        }

        ITypeName IObjectCreation.TypeName
        {
            get
            {
                // Adds ITypeName to the construct that Of returns, because a type node whose
                // symbol did not resolve gets no ITypeName from AddExpressionKinds.
                var type = this.File.Of(((ObjectCreationExpressionSyntax)this.node).Type);
                type.AddKinds(typeof(ITypeName));
                return type;
            }
        }

        public bool IsVerbatim
        {
            get { return this.Text.StartsWith("@", System.StringComparison.Ordinal); }
        }

        public string Content
        {
            get
            {
                // Drops the opening quote, the @ of a verbatim literal and the closing quote. For
                // @"ab" the length is 5 and quote is 2, giving Substring(2, 2) = "ab". Text
                // shorter than quote + 1 gives empty. Escapes stay as written.
                int quote = this.IsVerbatim ? 2 : 1;
                return this.Text.Length < quote + 1 ? string.Empty : this.Text.Substring(quote, this.Text.Length - quote - 1);
            }
        }

        public string Comment
        {
            get
            {
                string text = this.Text;
                if (this.comment.IsKind(SyntaxKind.SingleLineCommentTrivia))
                {
                    return text.Substring(2);
                }

                return text.Substring(2, System.Math.Max(0, text.Length - (text.EndsWith("*/", System.StringComparison.Ordinal) ? 4 : 2)));
            }
        }
    }
}
