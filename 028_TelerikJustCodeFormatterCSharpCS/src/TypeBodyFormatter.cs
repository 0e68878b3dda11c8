/*
 * Formats the body of a type declaration as a block and lets its members be reordered. The
 * constructor swaps in type-specific brace placement. Reorder gathers the real members between the
 * first and last children and passes them to an ElementReorderer built around this formatter. The
 * IReorderingFormatter members describe those members: the configured group order, a group name
 * per syntax tag, a sort name taken from a tag-specific child, and Private as the default access.
 */
namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    using System.Collections.Generic;
    using System.Linq;
    using Telerik.JustCode.CodeStyleSettings.General;
    using Telerik.JustCode.CommonLanguageModel.Core;
    using Telerik.JustCode.Formatter.Common;
    using Telerik.JustCode.Formatter.Common.BracePositions;
    using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectFormatters;
    using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.BracePositions;

    internal class TypeBodyFormatter : BlockFormatter, IReorderingFormatter
    {
        public TypeBodyFormatter(Model model, CSCodeFormatter formatter)
            : base(model, formatter)
        {
            // Replaces the inherited default brace provider and formatter so that braces follow
            // the type brace settings.
            this.defaultBracePositionProvider = new TypeBracePositionProvider();
            this.defaultBracePositionFormatter = new BracePositionAspectFormatter<CodeStyleSettings.CSharp.CSharpCodeStyleSettings>(
                this.defaultBracePositionProvider, new AspectFormatterInteropHelper(this));
        }

        public override void Reorder(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node)
        {
            var numberOfChildren = ast.GetChildCount(node);
            var grandparent = ast.GetSyntaxTag(ast.GetParentNode(node));
            // Reordering needs three conditions. There must be at least one child between the
            // first and last children. The parent's tag must be neither 207 nor 210, the tag
            // GetItemGroupName calls Enums. The whole body must lie inside the formatted code
            // spans.
            if (numberOfChildren > 2 && grandparent != 207 && grandparent != 210 && formatter.IsWholeNodeInCodeSpans(node))
            {
                var itemsToReorder = new List<Node>();
                // The first and last children stay in place, and synthetic children are not
                // collected.
                for (var i = 1; i < numberOfChildren - 1; i++)
                {
                    var childNode = ast.GetChildNode(node, i);
                    if (!ast.IsSyntheticNode(childNode))
                    {
                        itemsToReorder.Add(childNode);
                    }
                }

                var reorderer = new ElementReorderer(this);
                // Reordered items are placed from the first member's start location, counted with
                // its leading comments.
                reorderer.Format(ast, maintainer, maintainer.GetStartLocationWithComments(ast, ast.GetChildNode(node, 1)), itemsToReorder);
            }
        }

        public IEnumerable<ItemGroup> ItemGroups
        {
            get
            {
                return this.CurrentSettings.Ordering.TypeElementOrder;
            }
        }

        public string GetItemName(FormatModificationsMaintainer maintainer, SyntaxTree ast, Node node)
        {
            // Returns the text of a tag-specific child as the sort name. It falls back to the
            // whole node's text when the tag is not listed or that child is Node.None.
            var itemNode = Node.None;
            switch (ast.GetSyntaxTag(node))
            {
                case 208:
                case 209:
                case 210:
                case 213:
                case 215:
                case 313:
                    {
                        // Child 2 is the name for the tags GetItemGroupName groups as Classes,
                        // Interfaces, Enums, Methods, Finalizes and Indexers.
                        itemNode = ast.GetChildNode(node, 2);
                        break;
                    }

                case 212:
                case 216:
                    {
                        // Both tags grouped as Constructors use child 1.
                        itemNode = ast.GetChildNode(node, 1);
                        break;
                    }

                case 214:
                    {
                        // For fields and events the name is the first child of child 2.
                        var childrenDeclaration = ast.GetChildNode(node, 2);
                        itemNode = ast.GetChildNode(childrenDeclaration, 0);
                        break;
                    }

                case 317:
                    {
                        // Delegates use child 3.
                        itemNode = ast.GetChildNode(node, 3);
                        break;
                    }

                case 318:
                    {
                        itemNode = ast.GetChildNode(node, 2);
                        break;
                    }

                case 339:
                    {
                        itemNode = ast.GetChildNode(node, 2);
                        break;
                    }
            }

            if (itemNode != Node.None)
            {
                return maintainer.GetContent(ast, itemNode);
            }

            return maintainer.GetContent(ast, node);
        }

        public CommonLanguageModel.Modifiers DefaultAccessModifier
        {
            get
            {
                return CommonLanguageModel.Modifiers.Private;
            }
        }

        public string GetItemGroupName(SyntaxTree ast, Node currentChild)
        {
            // Unlisted tags yield an empty group name. Tag 315, grouped as Overloaded-Operators,
            // has no case in GetItemName, so its sort name is the whole node's text.
            var itemGroupName = string.Empty;
            switch (ast.GetSyntaxTag(currentChild))
            {
                case 213:
                    itemGroupName = "Methods";
                    break;
                case 339:
                    itemGroupName = "Properties";
                    break;
                case 313:
                    itemGroupName = "Indexers";
                    break;
                case 215:
                    itemGroupName = "Finalizes";
                    break;
                case 208:
                    itemGroupName = "Classes";
                    break;
                case 318:
                    itemGroupName = "Structs";
                    break;
                case 209:
                    itemGroupName = "Interfaces";
                    break;
                case 210:
                    itemGroupName = "Enums";
                    break;
                case 317:
                    itemGroupName = "Delegates";
                    break;
                case 214:
                    var variableDeclaration = ast.GetChildNode(currentChild, 0);
                    var currentChildren = ast.GetChildNodes(variableDeclaration);
                    // Tag 214 is split by the children of its first child: any child tagged 92
                    // makes it an event, otherwise it is a field.
                    if (currentChildren.Any(x => ast.GetSyntaxTag(x) == 92))
                    {
                        itemGroupName = "Events";
                    }
                    else
                    {
                        itemGroupName = "Fields";
                    }

                    break;
                case 212:
                case 216:
                    itemGroupName = "Constructors";
                    break;
                case 315:
                    itemGroupName = "Overloaded-Operators";
                    break;
            }

            return itemGroupName;
        }
    }
}
