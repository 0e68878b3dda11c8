/*
 * Applies new-line formatting after a declaration node, exported under the key "Field" with a new
 * instance per import. NewLine looks at the node's right sister, skipping one sister with syntax
 * tag 157. It formats only when a real sister with any tag other than 151 follows. It then picks
 * one of two new-line aspect formatters, both built in the constructor, according to what
 * HasEventModifier reports.
 */
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.NewLines;
using Telerik.JustCode.Formatter.Common;
using System.ComponentModel.Composition;
using Telerik.JustCode.CommonLanguageModel.Data.Core.SyntaxTags;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing;
using Telerik.JustCode.Formatter.Common.Wrapping;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Wrapping;
using Telerik.JustCode.Formatter.Common.Alignment;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Alignment;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectFormatters;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.General;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters {
    [Export("Field", typeof(CSCodeSegmentFormatter))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    internal class FieldsFormatter : CSCodeSegmentFormatter {
        /// <summary>
        /// Both formatters share the owning code formatter and a C# new-line helper, and differ
        /// only in the provider that supplies the new-line rules.
        /// </summary>
        private readonly NewLineAspectFormatter<CSharpCodeStyleSettings> fieldNewLineFormatter;
        private readonly NewLineAspectFormatter<CSharpCodeStyleSettings> eventNewLineFormatter;

        public FieldsFormatter(Model model, CSCodeFormatter formatter) : base(model, formatter) {
            fieldNewLineFormatter = new NewLineAspectFormatter<CSharpCodeStyleSettings>(new FieldNewLinesProvider(), this.formatter,
                new CSharpNewLinesHelper());
            eventNewLineFormatter = new NewLineAspectFormatter<CSharpCodeStyleSettings>(new EventNewLinesProvider(), this.formatter, 
                new CSharpNewLinesHelper());
        }

        public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer) {
            var formatContext = formatter.FormatOperationContext;
            // Only one sister with tag 157 is stepped over, so the decision is made on the node
            // after it; a second consecutive 157 node is not skipped.
            var nextNode = ast.GetRightSisterNode(node);
            if (nextNode != Node.None && !ast.IsSyntheticNode(nextNode) && ast.GetSyntaxTag(nextNode) == 157) {
                nextNode = ast.GetRightSisterNode(nextNode);
            }
            // Nothing is formatted when there is no sister, when it is synthetic or when its tag
            // is 151; for example, sisters tagged 157 then 151 leave the node untouched.
            if (nextNode != Node.None && !ast.IsSyntheticNode(nextNode) && ast.GetSyntaxTag(nextNode) != 151) {
                if (HasEventModifier(node, ast)) {
                    eventNewLineFormatter.Format(node, formatContext, false);
                } else {
                    fieldNewLineFormatter.Format(node, formatContext, false);
                }
            }
        }

        /// <summary>
        /// Returns true only when the node's first child has tag 270, has at least one child, and
        /// one of those children has tag 92; Node.None or any other shape yields false.
        /// </summary>
        public static bool HasEventModifier(Node node, SyntaxTree ast) {
            if (node != Node.None) {
                var fieldsModifiers = ast.GetFirstChildNode(node);
                if (fieldsModifiers != Node.None && ast.GetSyntaxTag(fieldsModifiers) == 270 && ast.GetChildCount(fieldsModifiers) > 0) {
                    return ast.GetChildNodes(fieldsModifiers).Any(child => ast.GetSyntaxTag(child) == 92);
                }
            }
            return false;
        }
    }
}
