/*
 * Applies the spacing rules of ForHeaderStatementSpacesProvider to a node exported as
 * "ForHeaderStatement", and has no other formatting step. Space redirects the work to the first
 * child when the node has tag 272 and that child has tag 237; otherwise it formats the node
 * itself.
 */
using System.ComponentModel.Composition;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing;
using Telerik.JustCode.Settings;
using Telerik.JustCode.CommonLanguageModel.Data.Core.SyntaxTags;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters {
    [Export("ForHeaderStatement", typeof(CSCodeSegmentFormatter))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    internal class ForHeaderStatementFormatter : CSCodeSegmentFormatter {
        /// <summary>
        /// Built once per instance and holds no formatter reference; the current operation context
        /// is passed in on each Format call.
        /// </summary>
        private readonly SpacingAspectFormatter<CSharpCodeStyleSettings> spacingFormatter;

        public ForHeaderStatementFormatter(Model model, CSCodeFormatter formatter) : base(model, formatter) {
            spacingFormatter = new SpacingAspectFormatter<CSharpCodeStyleSettings>(new ForHeaderStatementSpacesProvider(), new CSharpSpacesHelper());
        }

        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer) {
            var formatContext = formatter.FormatOperationContext;
            // Example: a 272 node whose first child is a 237 node has the child's spacing adjusted
            // instead of its own, while a 272 node with any other first child is formatted
            // directly.
            if (ast.GetSyntaxTag(node) == 272 && ast.GetSyntaxTag(ast.GetFirstChildNode(node)) == 237) {
                spacingFormatter.Format(ast.GetFirstChildNode(node), formatContext);
            } else {
                spacingFormatter.Format(node, formatContext);
            }
        }
    }
}
