/*
 * Formats a namespace body as a block and supports reordering of its members. The constructor sets
 * namespace-specific brace placement. Reorder collects the non-synthetic children between the
 * first and the last child and hands them to an ElementReorderer built with this object. Through
 * the IReorderingFormatter members, ItemGroups supplies the configured namespace element order,
 * GetItemGroupName maps each child's syntax tag to a group name, and GetItemName gives the text
 * used as the child's name.
 */
using System;
using System.Collections.Generic;
using System.Ext;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CodeStyleSettings.Ordering;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Diagnostics;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.BracePositions;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.BracePositions;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    internal class NamespaceBodyFormatter : BlockFormatter, IReorderingFormatter
    {
        public NamespaceBodyFormatter(Model model, CSCodeFormatter formatter) : base(model, formatter)
        {
            // These fields are not declared here. Setting them makes brace placement for this
            // block use the namespace provider.
            this.defaultBracePositionProvider = new NamespaceBracePositionProvider();
            this.defaultBracePositionFormatter = new BracePositionAspectFormatter<CSharpCodeStyleSettings>(this.defaultBracePositionProvider, new AspectFormatterInteropHelper(this));
        }

        public override void Reorder(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node)
        {
            var count = ast.GetChildCount(node);
            // There must be at least one child between the first and the last, and the whole node
            // must lie inside the formatted code spans. A body only partly covered by the spans is
            // left unchanged.
            if (count > 2 && formatter.IsWholeNodeInCodeSpans(node))
            {
                //skip the first and the last one with -1 and +1
                var list = new List<Node>();
                for (int i = 1; i < count - 1; i++)
                {
                    var ch = ast.GetChildNode(node, i);
                    // Synthetic children stay out of the list, so they are not passed to the
                    // reorderer.
                    if (!ast.IsSyntheticNode(ch))
                    {
                        list.Add(ch);
                    }
                }

                var reord = new ElementReorderer(this);
                // The reorder location is child 1's start, taken with its leading comments
                // included.
                reord.Format(ast, maintainer, maintainer.GetStartLocationWithComments(ast,ast.GetChildNode(node,1)), list);
            }
        }

        public IEnumerable<ItemGroup> ItemGroups
        {
            // The group order comes from the current settings' namespace element order.
            get { return this.CurrentSettings.Ordering.NamespaceElementOrder; }
        }

        /// <summary>
        /// The child index that holds the name depends on the declaration kind: 1 for namespaces
        /// and usings, 2 for classes, interfaces, enums and structs, and 3 for delegates. For
        /// global attributes and any tag not listed, name stays None and the whole node's text is
        /// returned.
        /// </summary>
        public string GetItemName(FormatModificationsMaintainer maintainer, SyntaxTree ast, Node node)
        {
            var name = Node.None;
            switch ((CSSyntaxTag) ast.GetSyntaxTag(node))
            {
                case CSSyntaxTag.NamespaceDeclaration:
                    name = ast.GetChildNode(node, 1);
                    break;
                case CSSyntaxTag.DelegateDeclaration:
                    name = ast.GetChildNode(node, 3);
                    break;
                case CSSyntaxTag.ClassDeclaration:
                case CSSyntaxTag.InterfaceDeclaration:
                case CSSyntaxTag.EnumDeclaration:
                case CSSyntaxTag.StructDeclaration:
                    name = ast.GetChildNode(node, 2);
                    break;
                case CSSyntaxTag.UsingDirective:
                case CSSyntaxTag.UsingAliasDirective:
                    name = ast.GetChildNode(node, 1);
                    break;
                case CSSyntaxTag.GlobalAttribute:
                    break;

            }

            return name != Node.None ? maintainer.GetContent(ast, name) : maintainer.GetContent(ast, node);
        }

        /// <summary>
        /// Internal is reported as the default access modifier for namespace members.
        /// </summary>
        public Modifiers DefaultAccessModifier { get { return Modifiers.Qualifier_Internal; } }

        /// <summary>
        /// Maps a syntax tag to a fixed group name. Global attributes and any tag not listed keep
        /// String.Empty.
        /// </summary>
        public string GetItemGroupName(SyntaxTree ast, Node currentChild)
        {
            var name = String.Empty;
            switch ((CSSyntaxTag)ast.GetSyntaxTag(currentChild))
            {
                case CSSyntaxTag.UsingDirective:
                case CSSyntaxTag.UsingAliasDirective:
                    name = "Using-Directives";
                    break;
                case CSSyntaxTag.NamespaceDeclaration:
                    name = "Namespaces";
                    break;
                case CSSyntaxTag.DelegateDeclaration:
                    name = "Delegates";
                    break;
                case CSSyntaxTag.EnumDeclaration:
                    name = "Enums";
                    break;
                case CSSyntaxTag.InterfaceDeclaration:
                    name = "Interfaces";
                    break;
                case CSSyntaxTag.StructDeclaration:
                    name = "Structs";
                    break;
                case CSSyntaxTag.ClassDeclaration:
                    name = "Classes";
                    break;
                case CSSyntaxTag.GlobalAttribute:
                    break;
                case CSSyntaxTag.ExternAliasDirective:
                    name = "Extern-Alias-Directives";
                    break;

            }

            return name;
        }
    }
}
