/*
 * Formats method invocations and adds extra wrapping for invocations that are part of a call
 * chain. One aspect formatter wraps chains through ChainedMethodInvocationsWrappingProvider, and
 * another sets spaces through MethodInvocationSpaceProvider. Wrap and UnWrap add chain handling
 * only when IsChainedMethodInvocation accepts the node; otherwise only the base behaviour runs.
 * Wrap finds out whether a step changed anything by comparing the count of recorded modifications
 * before and after it, and re-indents the chain only then. Space always delegates to the spacing
 * formatter.
 */
using System;
using System.Ext;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Diagnostics;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.Common.Wrapping;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Wrapping;
using Telerik.JustCode.Resolution;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    internal class MethodInvocationFormatter : CSCodeSegmentFormatter
    {
        private readonly WrappingAspectFormatter<CSharpCodeStyleSettings> wrappingFormatter;
        private readonly SpacingAspectFormatter<CSharpCodeStyleSettings> spacingFormatter;

        public MethodInvocationFormatter(Model model, CSCodeFormatter formatter)
            : base(model, formatter)
        {
            // The provider gets IsSupportedParent and the formatter's code-span check as callbacks
            // for deciding which nodes belong to a chain.
            this.wrappingFormatter = new WrappingAspectFormatter<CSharpCodeStyleSettings>(
                new ChainedMethodInvocationsWrappingProvider(IsSupportedParent, this.formatter.IsNodeInCodeSpans),
                new AspectFormatterInteropHelper(this));

            this.spacingFormatter = new SpacingAspectFormatter<CSharpCodeStyleSettings>(
                new MethodInvocationSpaceProvider(),
                new CSharpSpacesHelper());
        }

        public override void Wrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, Action<Node, IndentationMaintainer> wrapFunction)
        {
            if (IsChainedMethodInvocation(node, ast))
            {
                var context = this.formatter.FormatOperationContext;

                // The modification count is the only signal that a step did something, so each
                // step below is bracketed by a before-and-after comparison.
                var prevCount = context.ModificationsMaintainer.Modifications.Count;
                this.wrappingFormatter.PreWrap(node, context);
                // shouldIndent records whether PreWrap added modifications. Only then is the chain
                // indented here and again after base wrapping.
                var shouldIndent = prevCount != context.ModificationsMaintainer.Modifications.Count;
                if (shouldIndent)
                {
                    this.wrappingFormatter.Indent(node, context);
                    // The count is reset after indenting so that the check after base.Wrap counts
                    // only changes made by base wrapping, not those made by this Indent.
                    prevCount = context.ModificationsMaintainer.Modifications.Count;
                }

                // Base wrapping of the node runs between the pre-wrap and the chain's final wrap.
                base.Wrap(ast, maintainer, node, indentations, wrapFunction);

                // If base wrapping added changes after a pre-wrap that did something, the chain is
                // indented again to take them into account.
                if (shouldIndent && prevCount != context.ModificationsMaintainer.Modifications.Count)
                {
                    this.wrappingFormatter.Indent(node, context);
                }

                prevCount = context.ModificationsMaintainer.Modifications.Count;
                // The final chain wrap. The chain is re-indented only if this wrap recorded new
                // modifications, whatever happened earlier.
                this.wrappingFormatter.Wrap(node, context);
                if (prevCount != context.ModificationsMaintainer.Modifications.Count)
                {
                    this.wrappingFormatter.Indent(node, context);
                }
            }
            else
            {
                base.Wrap(ast, maintainer, node, indentations, wrapFunction);
            }
        }

        /// <summary>
        /// Link tags are member access, invocation and object creation. The name notwithstanding,
        /// this test is applied to parents, to the node itself and to its first child.
        /// </summary>
        private bool IsSupportedParent(Node node, SyntaxTree ast)
        {
            var tag = ast.GetSyntaxTag(node);
            return tag == (int)CSSyntaxTag.MemberAccess ||
                   tag == (int)CSSyntaxTag.InvocationExpression ||
                   tag == (int)CSSyntaxTag.ObjectCreationExpression;
        }

        /// <summary>
        /// A node qualifies when it has a parent and at least one child, its first child is not a
        /// link, and either its parent or the node itself is a link. When links nest through their
        /// first child, only the innermost one is accepted. GetFirstChildNode is called only after
        /// the child count shows that a child exists.
        /// </summary>
        private bool IsChainedMethodInvocation(Node node, SyntaxTree ast)
        {
            var parent = ast.GetParentNode(node);

            Node firstChild = Node.None;
            if(ast.GetChildCount(node) > 0)
                 firstChild = ast.GetFirstChildNode(node);

            return parent != Node.None && firstChild != Node.None && !IsSupportedParent(firstChild, ast) && 
                   (IsSupportedParent(parent, ast) || IsSupportedParent(node, ast));
        }

        public override void UnWrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, Action<Node, IndentationMaintainer> wrapFunction)
        {
            // Base unwrapping always runs first here, and the chain unwrap follows only for chain
            // elements.
            base.UnWrap(ast, maintainer, node, indentations, wrapFunction);

            if (IsChainedMethodInvocation(node, ast))
            {
                var context = this.formatter.FormatOperationContext;
                this.wrappingFormatter.UnWrap(node, context, indentations);
            }
        }

        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            var codeSettings = this.formatter.FormatOperationContext;
            // Spacing is applied to every invocation, chained or not.
            this.spacingFormatter.Format(node, codeSettings);
        }

        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<int, int, int> updateIndentation)
        {
            // The chain is indented only for nodes inside both the indentation area and the code
            // spans. No chain check is made here, unlike in Wrap.
            if (this.formatter.IsInIndentationArea(node) && this.formatter.IsNodeInCodeSpans(node))
            {
                this.wrappingFormatter.Indent(node, this.formatter.FormatOperationContext);
            }

            base.Indent(ast, maintainer, node, updateIndentation);
        }
    }
}
