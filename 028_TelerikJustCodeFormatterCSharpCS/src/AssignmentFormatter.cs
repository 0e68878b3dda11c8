/*
 * Formats assignment expressions by handing spacing, wrapping and new-line work to three aspect
 * formatters built in the constructor, each paired with its own provider. Spacing and wrapping
 * read the shared FormatOperationContext from the owning CSCodeFormatter rather than the passed
 * tree and maintainer. Wrapping and unwrapping act only on the top assignment of a chain, as
 * judged by the wrapping provider. IsAssignmentNode offers a static tag test for simple and
 * compound assignments.
 */
using System;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.Common.Wrapping;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.NewLines;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Wrapping;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    internal class AssignmentFormatter : CSCodeSegmentFormatter
    {
        private readonly SpacingAspectFormatter<CSharpCodeStyleSettings> spacingFormatter;
        private readonly WrappingAspectFormatter<CSharpCodeStyleSettings> wrappingFormatter;
        private readonly NewLineAspectFormatter<CSharpCodeStyleSettings> newLineFormatter;

        public AssignmentFormatter(Model model, CSCodeFormatter formatter)
            : base(model, formatter)
        {
            spacingFormatter = new SpacingAspectFormatter<CSharpCodeStyleSettings>(new OperatorAssignmentSpacesProvider(), new CSharpSpacesHelper());
            // The wrapping provider must stay an OperatorAssignmentWrappingProvider, since Wrap
            // and UnWrap cast it back to that type to call IsTopAssignment.
            wrappingFormatter = new WrappingAspectFormatter<CSharpCodeStyleSettings>(new OperatorAssignmentWrappingProvider(), new AspectFormatterInteropHelper(this));
            newLineFormatter = new NewLineAspectFormatter<CSharpCodeStyleSettings>(new UsingDeclarationNewLinesProvider(), this.formatter, new CSharpNewLinesHelper());
        }

        /// <summary>
        /// The ast and maintainer arguments are not consulted; spacing works on the context held by
        /// the owning formatter.
        /// </summary>
        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            var formatOperationContext = this.formatter.FormatOperationContext;

            spacingFormatter.Format(node, formatOperationContext);
        }

        /// <summary>
        /// Nested assignments get no wrapping here at all; only the top one wraps its elements,
        /// passing true and the formatter's IndentNode to the aspect formatter.
        /// </summary>
        public override void Wrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, Action<Node, IndentationMaintainer> wrapFunction)
        {
            var formatOperationContext = this.formatter.FormatOperationContext;

            var provider = (OperatorAssignmentWrappingProvider)this.wrappingFormatter.WrappingProvider;

            if(provider.IsTopAssignment(node, formatOperationContext))
            {
                wrappingFormatter.Wrap(node, formatOperationContext, true, wrapFunction, ((CSCodeFormatter)formatter).IndentNode);

                // Indent the operands, operator and the remaining nodes

                var childNodes = formatOperationContext.Ast.GetChildNodes(node);

                var wrapElements = wrappingFormatter.WrappingProvider.GetWrapElements(node, formatOperationContext);

                // Except removes the wrap elements already handled by the aspect wrap above, so
                // wrapFunction runs once per remaining child with the same indentation maintainer.
                var childrenToBeIndented = childNodes.Except(wrapElements);

                foreach (var childNode in childrenToBeIndented)
                {
                    wrapFunction(childNode, indentations); 
                }
            }
        }

        public override void UnWrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, Action<Node, IndentationMaintainer> wrapFunction)
        {
            // The base unwrap runs for every node first; the assignment-specific unwrap is added
            // only for the top assignment.
            base.UnWrap(ast, maintainer, node, indentations, wrapFunction);

            var provider = (OperatorAssignmentWrappingProvider)this.wrappingFormatter.WrappingProvider;

            if (provider.IsTopAssignment(node, this.formatter.FormatOperationContext))
            {
                wrappingFormatter.UnWrap(node, this.formatter.FormatOperationContext, indentations);
            }
        }

        /// <summary>
        /// Returns false for Node.None without querying the tree; otherwise true when the tag is
        /// one of eleven assignment kinds, e.g. a += b or x = y, and false for any other tag.
        /// </summary>
        public static bool IsAssignmentNode(Node node, SyntaxTree ast)
        {
            if (node == Node.None)
            {
                return false;
            }

            var tag = ast.GetSyntaxTag(node);

            var isAssignment = tag == CSharpTags.AddAssignmentExpression ||
                                  tag == CSharpTags.SubtractAssignmentExpression ||
                                  tag == CSharpTags.MultiplyAssignmentExpression ||
                                  tag == CSharpTags.DivideAssignmentExpression ||
                                  tag == CSharpTags.ModuloAssignmentExpression ||
                                  tag == CSharpTags.ExpandedAndAssignmentExpression ||
                                  tag == CSharpTags.ExpandedOrAssignmentExpression ||
                                  tag == CSharpTags.ExpandedXorAssignmentExpression ||
                                  tag == CSharpTags.LeftShiftAssignmentExpression ||
                                  tag == CSharpTags.RightShiftAssignmentExpression ||
                                  tag == CSharpTags.SimpleAssignmentExpression;

            return isAssignment;
        }

        /// <summary>
        /// Only using directives get new-line formatting here, through the using-declaration
        /// provider; every other node tag is left untouched.
        /// </summary>
        public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            if (ast.GetSyntaxTag(node) == CSharpTags.UsingDirective)
            {
                newLineFormatter.Format(node, this.formatter.FormatOperationContext, false);
            }
        }
    }
}
