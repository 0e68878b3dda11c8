/*
 * Inserts new lines between a property-like member and the member after it, using one of three
 * new-line formatters: one for events, one for properties whose accessors have no block bodies,
 * and one for all other properties. The static helpers decide the auto-implemented case by
 * checking the last child of the member and of each accessor.
 */
using Telerik.JustCode.CommonLanguageModel.Core;
using System.ComponentModel.Composition;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.NewLines;
using Telerik.JustCode.CodeStyleSettings.CSharp;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    /// <summary>
    /// Represents a PropertyFormatter class which can format Property code segments.
    /// </summary>
    internal class PropertyFormatter : CSCodeSegmentFormatter
    {
        private readonly NewLineAspectFormatter<CSharpCodeStyleSettings> autoImplementedPropertyNewLineFormatter;
        private readonly NewLineAspectFormatter<CSharpCodeStyleSettings> propertyNewLineFormatter;
        private readonly NewLineAspectFormatter<CSharpCodeStyleSettings> eventNewLineFormatter;

        public PropertyFormatter(
            Model model,
            CSCodeFormatter formatter)
            : base(model, formatter)
        {
            // All three formatters share this one helper instance.
            var cSharpNewLinesHelper = new CSharpNewLinesHelper();

            this.autoImplementedPropertyNewLineFormatter = new NewLineAspectFormatter<CSharpCodeStyleSettings>(
                new AutoImplementedPropertyNewLinesProvider(),
                this.formatter,
                cSharpNewLinesHelper
                );

            this.propertyNewLineFormatter = new NewLineAspectFormatter<CSharpCodeStyleSettings>(
                new PropertyNewLinesProvider(),
                this.formatter,
                cSharpNewLinesHelper
                );

            this.eventNewLineFormatter = new NewLineAspectFormatter<CSharpCodeStyleSettings>(
                new EventNewLinesProvider(),
                this.formatter,
                cSharpNewLinesHelper
                );
        }

        /// <summary>
        /// Nothing is done when there is no next sister, when that sister is synthetic, or when its
        /// tag is SEARCH_CONDITION. The event check comes first, so an event with body-less
        /// accessors still gets the event rules.
        /// </summary>
        public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            var c = this.formatter.FormatOperationContext;
            var nextNode = ast.GetRightSisterNode(node);

            if (nextNode != Node.None && !ast.IsSyntheticNode(nextNode) && ast.GetSyntaxTag(nextNode) != SyntaxTag.SEARCH_CONDITION)
            {
                // newline between a property or event and the next member

                if (FieldsFormatter.HasEventModifier(node, ast))
                {
                    this.eventNewLineFormatter.Format(node, c, false);
                    return;
                }

                if (IsAutoImplementedProperty(node, ast))
                {
                    this.autoImplementedPropertyNewLineFormatter.Format(node, c, false);
                    return;
                }

                this.propertyNewLineFormatter.Format(node, c, false);
            }
        }

        public static bool IsAutoImplementedProperty(Node node, SyntaxTree ast)
        {
            Node accessorBody;
            int accessorBodyChildrenCount;

            var autoImplemented = AreAllAccessorsAutoImplemented(node, ast, out accessorBody, out accessorBodyChildrenCount);

            return autoImplemented;
        }

        /// <summary>
        /// Treats the member's last child as the accessor body and checks all of its children
        /// except the first and the last. Only PROPERTY_ACCESSOR children are tested, and the first
        /// one with a block body makes the result false; a body with two or fewer children, or with
        /// no accessors, gives true. Example: a body of four children checks indices 1 and 2.
        /// </summary>
        public static bool AreAllAccessorsAutoImplemented(Node node, SyntaxTree ast, out Node accessorBody, out int accessorBodyChildrenCount)
        {
            accessorBody = ast.GetChildNode(node, ast.GetChildCount(node) - 1);
            accessorBodyChildrenCount = ast.GetChildCount(accessorBody);

            bool autoImplemented = true;

            for (int currentIndex = 1; currentIndex < accessorBodyChildrenCount - 1; currentIndex++)
            {
                var accessor = ast.GetChildNode(accessorBody, currentIndex);

                if (ast.GetSyntaxTag(accessor) == SyntaxTag.PROPERTY_ACCESSOR
                    && !IsAccessorAutoImplemented(ast, accessor))
                {
                    autoImplemented = false;
                    break;
                }
            }

            return autoImplemented;
        }

        /// <summary>
        /// An accessor counts as auto-implemented when its last child is anything other than a
        /// block node.
        /// </summary>
        public static bool IsAccessorAutoImplemented(SyntaxTree ast, Node accessor)
        {
            var body = ast.GetChildNode(accessor, ast.GetChildCount(accessor) - 1);

            return !ast.IsBlockNode(body);
        }
    }
}
