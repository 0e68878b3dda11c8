/*
 * Decides the spaces around the keyword and parentheses of statement headers, using the C# spacing
 * settings. The public methods read the node's syntax tag and route it. A close or open
 * parenthesis goes to a lookup keyed on its parent's tag, and the if, for, switch, while and lock
 * keywords go to a check that inspects the next sibling node. Each lookup turns a boolean setting
 * into 1 or 0 spaces. Any node, parent or tag that is not handled yields null, so the provider
 * states no count for it.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing
{
    [SpacingProvidersPartCapability()]
    internal class ComplexStatementSpacesProvider : ISpacingProvider<CSharpCodeStyleSettings>
    {
        #region Public Methods

        public uint? GetRequiredSpacesBefore(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // A missing node gets null before any tree lookup is made.
            if (node == Node.None)
            {
                return null;
            }

            SyntaxTag tag = operationContext.Ast.GetSyntaxTag(node);
            switch (tag)
            {
                //before close parenthesis
                case SyntaxTag.CloseParenthesis: return this.GetSpacesBeforeCloseParenthesis(node, operationContext);
                // Only close parentheses are decided on the before side; every other tag, keywords
                // included, gets null here.
                default: return null;
            }
        }

        public uint? GetRequiredSpacesAfter(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (node == Node.None)
            {
                return null;
            }

            SyntaxTag tag = operationContext.Ast.GetSyntaxTag(node);
            switch (tag)
            {
                //after keyword
                case SyntaxTag.IfKeyword:
                case SyntaxTag.ForKeyword:
                case SyntaxTag.SwitchKeyword:
                case SyntaxTag.WhileKeyword:
                case SyntaxTag.LockKeyword:
                    // All five keywords share one rule, and the fallback comes from the single
                    // KeywordSpace flag rather than a per-statement setting.
                    return this.GetSpacesAfterKeyword(node, operationContext);

                //after open parenthesis
                case SyntaxTag.OpenParenthesis: return this.GetSpacesAfterOpenParenthesis(node, operationContext);
            }

            // Reached for tags outside the switch, including a close parenthesis, which is handled
            // only on the before side.
            return null;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns the syntax tag of the node's parent, or null when the parent is Node.None. This
        /// lets callers stop before switching on a tag.
        /// </summary>
        private SyntaxTag? GetParentNodeTag(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            Node parent = operationContext.Ast.GetParentNode(node);

            if (parent == Node.None)
            {
                return null;
            }

            return operationContext.Ast.GetSyntaxTag(parent);
        }

        /// <summary>
        /// Gets the spaces before close parenthesis. Of if header, while header, lock header, using header, fixed header.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="operationContext">The operation context.</param>
        /// <returns></returns>
        private uint? GetSpacesBeforeCloseParenthesis(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // The parenthesis tag alone does not tell which statement it belongs to, so the tag of
            // the parent header picks the setting.
            SyntaxTag? parentTag = this.GetParentNodeTag(node, operationContext);

            if (parentTag.HasValue == false)
            {
                return null;
            }

            switch (parentTag.Value)
            {
                // Example: with IfCloseParenthesisSpaceBefore on, the close parenthesis of an if
                // header gets 1 space before it; with it off, it gets 0.
                case SyntaxTag.IfHeaderStatement: return (bool)operationContext.Settings.SpacesSettings.IfCloseParenthesisSpaceBefore ? 1u : 0u;
                case SyntaxTag.WhileHeaderStatement: return (bool)operationContext.Settings.SpacesSettings.WhileCloseParenthesisSpaceBefore ? 1u : 0u;
                case SyntaxTag.UsingHeaderStatement: return (bool)operationContext.Settings.SpacesSettings.UsingCloseParenthesisSpaceBefore ? 1u : 0u;
                case SyntaxTag.LockHeaderStatement: return (bool)operationContext.Settings.SpacesSettings.LockCloseParenthesisSpaceBefore ? 1u : 0u;
                case SyntaxTag.FixedHeaderStatement: return (bool)operationContext.Settings.SpacesSettings.FixedCloseParenthesisSpaceBefore ? 1u : 0u;
                // A close parenthesis under any other parent tag yields null, so this provider
                // sets no count for it.
                default: return null;
            }
        }

        /// <summary>
        /// Gets the spaces after open parenthesis. of if header, while header, lock header, using header, fixed header.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="operationContext">The operation context.</param>
        /// <returns></returns>
        private uint? GetSpacesAfterOpenParenthesis(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Mirrors the close-parenthesis lookup, mapping the same five header tags to their
            // open-parenthesis settings.
            SyntaxTag? parentTag = this.GetParentNodeTag(node, operationContext);

            if (parentTag.HasValue == false)
            {
                return null;
            }

            switch (parentTag.Value)
            {
                case SyntaxTag.IfHeaderStatement: return (bool)operationContext.Settings.SpacesSettings.IfOpenParenthesisSpaceAfter ? 1u : 0u;
                case SyntaxTag.WhileHeaderStatement: return (bool)operationContext.Settings.SpacesSettings.WhileOpenParenthesisSpaceAfter ? 1u : 0u;
                case SyntaxTag.UsingHeaderStatement: return (bool)operationContext.Settings.SpacesSettings.UsingOpenParenthesisSpaceAfter ? 1u : 0u;
                case SyntaxTag.LockHeaderStatement: return (bool)operationContext.Settings.SpacesSettings.LockOpenParenthesisSpaceAfter ? 1u : 0u;
                case SyntaxTag.FixedHeaderStatement: return (bool)operationContext.Settings.SpacesSettings.FixedOpenParenthesisSpaceAfter ? 1u : 0u;
                default: return null;
            }
        }

        /// <summary>
        /// gets the spaces needed after a keyword. If the keyword has a next sibling as a keyword token then space is 1. else is get from setting.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="operationContext">The operation context.</param>
        /// <returns></returns>
        private uint? GetSpacesAfterKeyword(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // The node to the right of the keyword in the tree decides whether a space is forced.
            Node rightSister = operationContext.Ast.GetRightSisterNode(node);

            if (rightSister != Node.None)
            {
                IEnumerable<Node> childNodes = operationContext.Ast.GetChildNodes(rightSister);

                // Calling Any() before First() avoids the exception that First() throws on an
                // empty sequence. A sister with no children leaves firstChild as Node.None, so
                // only the sister itself is then tested.
                Node firstChild = childNodes.Any() ? childNodes.First() : Node.None;

                // If either the sister or its first child is a keyword, 1 space is forced,
                // overriding KeywordSpace, so the keyword is not fused with the following keyword
                // text. Example: with KeywordSpace off, a keyword sister gives 1, while a
                // non-keyword sister gives 0.
                if ((firstChild != Node.None && operationContext.Ast.IsKeywordNode(firstChild)) ||
                    operationContext.Ast.IsKeywordNode(rightSister))
                {
                    return 1;
                }
            }

            // Reached when there is no right sister, or when neither the sister nor its first
            // child is a keyword. The KeywordSpace flag then decides between 1 and 0.
            return (bool)operationContext.Settings.SpacesSettings.KeywordSpace ? 1u : 0u;
        }

        #endregion
    }
}
