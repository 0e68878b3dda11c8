using System.Collections.Generic;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Text;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using SyntaxTree = Telerik.JustCode.CommonLanguageModel.Core.SyntaxTree;

namespace Telerik.JustCode.LanguageFrontend
{
    /// <summary>
    /// What the tree builders of the languages that the compiler packages parse share: the positions of the
    /// text, the nodes of the parts in the order they come, and synthetic nodes for the absent parts.
    /// </summary>
    internal abstract class RoslynTreeBuilder
    {
        protected readonly Model model;
        protected readonly SourceText text;
        protected SyntaxTree tree;

        protected RoslynTreeBuilder(Model model, SourceText text)
        {
            this.model = model;
            this.text = text;
        }

        protected CodeSpan Span(TextSpan span)
        {
            var start = this.text.Lines.GetLinePosition(span.Start);
            var end = this.text.Lines.GetLinePosition(span.End);
            return new CodeSpan(start.Line + 1, start.Character + 1, end.Line + 1, end.Character + 1);
        }

        /// <summary>
        /// Gives every synthetic node without a position an empty one where its part would be: after
        /// the sister before it, or at the start of its parent, so that it is on the line of its sisters.
        /// </summary>
        protected void PlaceSyntheticNodes()
        {
            foreach (var node in this.tree)
            {
                if (!this.tree.IsSyntheticNode(node) || this.tree.GetStartLocation(node).Exists)
                {
                    continue;
                }

                var sister = this.tree.GetLeftSisterNode(node);
                while (sister != Node.None && !this.tree.GetStartLocation(sister).Exists)
                {
                    sister = this.tree.GetLeftSisterNode(sister);
                }

                var location = sister != Node.None ? this.tree.GetEndLocation(sister) : this.tree.GetStartLocation(this.tree.GetParentNode(node));
                this.tree.SetCodeSpan(node, new CodeSpan(location, location));
            }
        }

        protected Node Open(Node parent, int tag, SyntaxNode node, NodeKinds kinds = NodeKinds.None)
        {
            return this.tree.AddNode(parent, tag, this.Span(node.Span), kinds);
        }

        protected Node Syn(Node parent, int tag)
        {
            return this.tree.AddSyntheticNode(parent, tag);
        }

        protected abstract Node Tok(Node parent, SyntaxToken token);

        protected abstract void Any(Node parent, SyntaxNode node);

        /// <summary>
        /// The node of a token with the tag; an identifier keeps its name in the model.
        /// </summary>
        protected Node Token(Node parent, SyntaxToken token, int tag, NodeKinds kinds, bool identifier)
        {
            if (token.RawKind == 0)
            {
                return this.Syn(parent, tag);
            }

            if (token.IsMissing)
            {
                // a token the text lacks stands where the parser expected it
                return this.tree.AddNode(parent, tag, this.Span(token.Span), NodeKinds.Synthetic);
            }

            var node = this.tree.AddNode(parent, tag, this.Span(token.Span), kinds);
            if (identifier && this.model != null)
            {
                this.tree.SetIdentifier(node, this.model.identifiers.Get(token.ValueText));
            }

            return node;
        }

        /// <summary>
        /// The node, or a synthetic node with the tag when it is absent.
        /// </summary>
        protected void Opt(Node parent, SyntaxNode node, int tag)
        {
            if (node == null || node.Span.IsEmpty)
            {
                this.Syn(parent, tag);
            }
            else
            {
                this.Any(parent, node);
            }
        }

        protected void Any(Node parent, SyntaxNodeOrToken item)
        {
            if (item.IsToken)
            {
                this.Tok(parent, item.AsToken());
            }
            else
            {
                this.Any(parent, item.AsNode());
            }
        }

        protected void All(Node parent, IEnumerable<SyntaxNodeOrToken> items)
        {
            foreach (var item in items)
            {
                this.Any(parent, item);
            }
        }

        /// <summary>
        /// The parts of the node as children of the parent, without a node of its own.
        /// </summary>
        protected void Children(Node parent, SyntaxNode node)
        {
            this.All(parent, node.ChildNodesAndTokens());
        }

        /// <summary>
        /// A construct whose children are its parts as they come.
        /// </summary>
        protected Node Generic(Node parent, int tag, SyntaxNode node, NodeKinds kinds = NodeKinds.None)
        {
            var result = this.Open(parent, tag, node, kinds);
            this.Children(result, node);
            return result;
        }
    }
}
