/*
 * Formats a property accessor. When every accessor of the parent is auto-implemented, the accessor
 * sits on a line apart from where the parent ends, and the setting asks for it, the accessor is
 * re-indented one step past its property. Spacing rules are applied only in that auto-implemented
 * case. Indentation changes go through the caller's callback before the inherited Indent runs.
 */
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    internal class AccessorFormatter : CSCodeSegmentFormatter
    {
        private readonly SpacingAspectFormatter<CSharpCodeStyleSettings> spacingFormatter;

        public AccessorFormatter(Model model, CSCodeFormatter formatter)
            : base(model, formatter)
        {
            this.spacingFormatter = new SpacingAspectFormatter<CSharpCodeStyleSettings>(new AccessorSpacesProvider(), new CSharpSpacesHelper());
        }

        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, System.Action<int, int, int> updateRegionIndentation)
        {
            if (this.formatter.IsInIndentationArea(node))
            {
                Node parent = ast.GetParentNode(node);

                // All three conditions must hold. Accessors with bodies never get this shift, only
                // the inherited indentation.
                if (AspectFormatterInteropHelper.AreAllAccessorsAutoImplemented(ast, parent) &&
                    this.IsOnSeparateLineWithParent(ast, maintainer, node, parent) &&
                    this.CurrentSettings.NewLines.AutoImplementedPropertiesOnSeparateLine)
                {
                    var nodeStartLine = maintainer.GetStartLine(ast, node);
                    var nodeEndLine = maintainer.GetEndLine(ast, node);

                    int indentationPropertyToken = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(maintainer.GetStartLine(ast, parent));
                    int indentationAccessorToken = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(nodeStartLine);
                    // The delta moves the accessor to the property's indentation plus one step.
                    // For example, property at 4, step 4 and accessor at 12 gives 4 + 4 - 12 = -8.
                    int addedIndentation = indentationPropertyToken + this.IndentationSize - indentationAccessorToken;
                    updateRegionIndentation(nodeStartLine, nodeEndLine, addedIndentation);
                }
            }

            base.Indent(ast, maintainer, node, updateRegionIndentation);
        }

        private bool IsOnSeparateLineWithParent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node child, Node parent)
        {
            // End lines are compared, not start lines. A child ending on a different line than its
            // parent counts as separate.
            return maintainer.GetEndLine(ast, child) != maintainer.GetEndLine(ast, parent);
        }

        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            // Accessors whose parent has any non-auto-implemented accessor get no spacing here.
            if (AspectFormatterInteropHelper.AreAllAccessorsAutoImplemented(ast, ast.GetParentNode(node)))
            {
                this.spacingFormatter.Format(node, this.formatter.FormatOperationContext);
            }
        }
    }
}
