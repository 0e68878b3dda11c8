/*
 * Reorders sibling syntax nodes so that they follow the configured sequence of item groups, and
 * leaves the code untouched when preprocessor directives are present. Format first classifies each
 * node with GetItemGroup, which matches the node's group name and modifier keywords against the
 * split and renumbered item groups. It then orders the nodes by group id and, if the settings ask
 * for it, by name within each group. Finally it moves each node, with its comments, to consecutive
 * locations starting at the given start location. A using directive that directly follows an
 * attribute list is left out of the classification and is moved right after that attribute list
 * instead.
 */
namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Telerik.JustCode.CodeStyleSettings;
    using Telerik.JustCode.CodeStyleSettings.CSharp;
    using Telerik.JustCode.CodeStyleSettings.General;
    using Telerik.JustCode.CommonLanguageModel;
    using Telerik.JustCode.CommonLanguageModel.Core;
    using Telerik.JustCode.CommonLanguageModel.Core._Fixers;
    using Telerik.JustCode.Formatter.Common;
    using Telerik.JustCode.Settings.CSharp;

    internal class ElementReorderer
    {
        /// <summary>
        /// Settings, item groups and default access are read from the formatter once, in the
        /// constructor, and never re-read; item names and group names are asked of the formatter
        /// live on each call.
        /// </summary>
        private CSharpCodeStyleSettings currentSettings;
        private Modifiers defaultAccessModifier;
        private IEnumerable<ItemGroup> itemGroups;
        private IReorderingFormatter reorderingFormatter;

        internal ElementReorderer(IReorderingFormatter reorderingFormatter)
        {
            this.currentSettings = reorderingFormatter.CurrentSettings;
            this.itemGroups = reorderingFormatter.ItemGroups;
            this.defaultAccessModifier = reorderingFormatter.DefaultAccessModifier;
            this.reorderingFormatter = reorderingFormatter;
        }

        #region All public methods

        /// <summary>
        /// Nodes with no matching item group are not moved at all. A node listed twice in
        /// nodesToReorder makes Dictionary.Add throw ArgumentException.
        /// </summary>
        internal void Format(
            SyntaxTree ast,
            FormatModificationsMaintainer maintainer,
            Location startLocation,
            IEnumerable<Node> nodesToReorder)
        {
            // This formatter does not support preprocessor directives yet.
            if (maintainer.HasPreprocessorDirectives())
            {
                return;
            }

            var typeElementNodesOrder = new Dictionary<Node, ItemGroup>(); // we sort the groups for each node here. 
            var itemGroupOffsets = new Dictionary<Node, int>(); // this is the offset for the item groups so if we sort by them we can keep the initial order for every 
            int counter = 0;
            foreach (var node in nodesToReorder)
            {
                var itemgroup = this.GetItemGroup(ast, node);
                if (itemgroup != null
                    && !this.IsNamespaceBeforeAttribute(ast, node))
                {
                    itemGroupOffsets.Add(node, counter);
                    typeElementNodesOrder.Add(node, itemgroup);
                    counter++;
                }
            }

            // the we group them by their priorities or ids 
            var nodesByIds = typeElementNodesOrder.GroupBy(itemGroup => itemGroup.Value.Id)
                .OrderBy(itemsByGroup => itemsByGroup.Key);
            var sortedElementTypes = new List<Node>();
            foreach (var sortedGroup in nodesByIds)
            {
                // Without alphabetical sorting, nodes keep the order in which GroupBy received
                // them from the dictionary.
                var elementsInGroup = sortedGroup.Select(itemGroupPair => itemGroupPair.Key);
                if (currentSettings.Ordering.SortElementsAlphabetically.Value)
                {
                    var groupType = typeElementNodesOrder[elementsInGroup.First()];
                    // Example with PutSystemNamespacesOnTop: names "Foo.Bar", "System.Text" and
                    // "System" become System, System.Text, Foo.Bar, because the two prefix buckets
                    // are sorted separately and then concatenated.
                    if (groupType.Name == "Using-Directives"
                        && (bool)currentSettings.UsingDirectivesSettings.PutSystemNamespacesOnTop)
                    {
                        var systemNamespaces = new List<Node>();
                        var userNamespaces = new List<Node>();
                        foreach (var node in elementsInGroup)
                        {
                            // The test is a plain prefix match on the item name as returned by the
                            // formatter.
                            if (this.reorderingFormatter.GetItemName(maintainer, ast, node).StartsWith("System"))
                            {
                                systemNamespaces.Add(node);
                            }
                            else
                            {
                                userNamespaces.Add(node);
                            }
                        }
                        sortedElementTypes.AddRange(systemNamespaces.OrderBy(n => this.reorderingFormatter.GetItemName(maintainer, ast, n)));
                        sortedElementTypes.AddRange(userNamespaces.OrderBy(n => this.reorderingFormatter.GetItemName(maintainer, ast, n)));
                    }
                    else
                    {
                        sortedElementTypes.AddRange(elementsInGroup.OrderBy(n => this.reorderingFormatter.GetItemName(maintainer, ast, n)));
                    }
                }
                else
                {
                    sortedElementTypes.AddRange(elementsInGroup);
                }
            }

            // Each MoveNodeWithComments returns the location after the moved node, which becomes
            // the target for the next one, so the nodes are laid out back to back in sorted order.
            Location newLocation = startLocation;
            for (int i = 0; i < sortedElementTypes.Count; i++)
            {
                Node node = sortedElementTypes[i];
                newLocation = maintainer.MoveNodeWithComments(ast, node, newLocation);

                // this is to keep the attribute where it was. they should not be moved. 
                if (this.IsAttributeFollowedByNamespace(ast, node))
                {
                    // This re-attaches the using directive that IsNamespaceBeforeAttribute kept
                    // out of the sorted list, placing it right after its attribute list.
                    newLocation = maintainer.MoveNodeWithComments(ast, ast.GetRightSisterNode(node), newLocation);
                }
            }
        }

        #endregion

        #region All private methods used for reordering

        /// <summary>
        /// True only when the node is an attribute list and its right sibling is a using directive;
        /// a node with no right sibling gives false.
        /// </summary>
        private bool IsAttributeFollowedByNamespace(
            SyntaxTree ast,
            Node node)
        {
            Node afterNode = ast.GetRightSisterNode(node);
            return afterNode != Node.None
                   && ast.GetSyntaxTag(node) == (int)CS.NodeType.AttributeList
                   && ast.GetSyntaxTag(afterNode) == (int)CS.NodeType.UsingDirective;
        }

        /// <summary>
        /// The mirror of IsAttributeFollowedByNamespace from the using directive's side. It returns
        /// true for a using directive whose left sibling is an attribute list, so Format can skip
        /// it during classification.
        /// </summary>
        private bool IsNamespaceBeforeAttribute(
            SyntaxTree ast,
            Node node)
        {
            Node beforeNode = ast.GetLeftSisterNode(node);
            return beforeNode != Node.None
                   && ast.GetSyntaxTag(node) == (int)CS.NodeType.UsingDirective
                   && ast.GetSyntaxTag(beforeNode) == (int)CS.NodeType.AttributeList;
        }

        /// <summary>
        /// Shared pattern of the three filters: exactly one match returns it and true; several
        /// matches narrow subSetList to them and return false; no match leaves subSetList unchanged
        /// and returns false. Access is picked in the order private, public, protected (with
        /// internal making it Protected-Internal), then internal.
        /// </summary>
        private bool FilterByAccess(Modifiers modifiers, ref List<ItemGroup> subSetList, out ItemGroup returnValue)
        {
            returnValue = null;
            string accessName = string.Empty;
            if (modifiers.IsPrivate())
            {
                accessName = "Private";
            }
            else if (modifiers.IsPublic())
            {
                accessName = "Public";
            }
            else if (modifiers.IsProtected())
            {
                if (modifiers.IsInternal())
                {
                    accessName = "Protected-Internal";
                }
                else
                {
                    accessName = "Protected";
                }
            }
            else if (modifiers.IsInternal())
            {
                accessName = "Internal";
            }

            var itemGroups = subSetList.Where(itemGroup => itemGroup.Access == accessName);
            if (itemGroups != null)
            {
                var itemGroupList = itemGroups.ToList();
                if (itemGroupList.Count == 1)
                {
                    returnValue = itemGroupList[0];
                    return true;
                }
                else if (itemGroupList.Count > 0)
                {
                    subSetList = itemGroupList;
                }
            }

            return false;
        }

        /// <summary>
        /// Const wins over readonly, and anything with neither counts as Non-Constant. Narrowing
        /// works the same way as in FilterByAccess.
        /// </summary>
        private bool FilterByConstancy(Modifiers modifiers, ref List<ItemGroup> subSetList, out ItemGroup returnValue)
        {
            returnValue = null;
            var constancyName = string.Empty;
            if (modifiers.IsConst())
            {
                constancyName = "Constant";
            }
            else if (modifiers.IsReadonly())
            {
                constancyName = "Read-Only";
            }
            else
            {
                constancyName = "Non-Constant";
            }

            var itemGroups =
                subSetList.Where(itemGroup => itemGroup.Constancy == constancyName);
            if (itemGroups != null)
            {
                var itemGroupList = itemGroups.ToList();
                if (itemGroupList.Count == 1)
                {
                    returnValue = itemGroupList[0];
                    return true;
                }
                else if (itemGroupList.Count > 0)
                {
                    subSetList = itemGroupList;
                }
            }

            return false;
        }

        /// <summary>
        /// Groups are matched on "Static" or "Non-Static" only, and the result is narrowed as in
        /// FilterByAccess.
        /// </summary>
        private bool FilterByStatic(Modifiers modifiers, ref List<ItemGroup> subSetList, out ItemGroup returnValue)
        {
            returnValue = null;
            bool isStatic = false;
            if (modifiers.IsStatic())
            {
                isStatic = true;
            }
            var itemGroups =
                subSetList.Where(
                    itemGroup => itemGroup.Static == (isStatic ? "Static" : "Non-Static"));
            if (itemGroups != null)
            {
                var itemGroupList = itemGroups.ToList();
                if (itemGroupList.Count == 1)
                {
                    returnValue = itemGroupList[0];
                    return true;
                }
                else if (itemGroupList.Count > 0)
                {
                    subSetList = itemGroupList;
                }
            }

            return false;
        }

        /// <summary>
        /// Filters run in the order access, static, constancy, each on the set the previous one
        /// narrowed. Example: for a private static readonly member whose group name has several
        /// split variants, access keeps the Private ones, static keeps Private Static, and
        /// constancy picks Read-Only. The method returns null when no group has the name or when
        /// several still remain after all three filters.
        /// </summary>
        private ItemGroup GetItemGroup(string groupName, Modifiers modifiers)
        {
            IEnumerable<ItemGroup> ItemGroupColection = this.SplitItemGroups(this.itemGroups);
            var itemGroups =
                ItemGroupColection.Where(itemGroup => itemGroup.Name == groupName);
            if (itemGroups != null)
            {
                var subSetList = itemGroups.ToList();
                if (subSetList.Count == 1)
                {
                    return subSetList[0];
                }

                ItemGroup itemGroup;

                if (this.FilterByAccess(modifiers, ref subSetList, out itemGroup))
                {
                    return itemGroup;
                }

                if (this.FilterByStatic(modifiers, ref subSetList, out itemGroup))
                {
                    return itemGroup;
                }

                if (this.FilterByConstancy(modifiers, ref subSetList, out itemGroup))
                {
                    return itemGroup;
                }
            }

            return null;
        }

        /// <summary>
        /// An empty or null group name from the formatter yields null, and the node is then not
        /// reordered.
        /// </summary>
        private ItemGroup GetItemGroup(
            SyntaxTree ast,
            Node currentChild)
        {
            var itemGroupName = this.reorderingFormatter.GetItemGroupName(ast, currentChild);
            if (!string.IsNullOrEmpty(itemGroupName))
            {
                var modifiers =
                    this.GetModifiers(
                        ast,
                        ast.GetChildNodes(ast.GetChildNode(currentChild, 0)));
                if (!modifiers.IsPublic()
                    && !modifiers.IsProtected()
                    && !modifiers.IsPrivate()
                    && !modifiers.IsInternal())
                {
                    // A member written without any access keyword is classified under the
                    // formatter's default access modifier.
                    modifiers |= this.defaultAccessModifier;
                }

                return this.GetItemGroup(itemGroupName, modifiers);
            }

            return null;
        }

        /// <summary>
        /// Each recognised keyword contributes one flag and any other node contributes nothing. For
        /// example, public static readonly gives Public|Static|ReadOnly.
        /// </summary>
        private Modifiers GetModifiers(SyntaxTree ast, IEnumerable<Node> modifierNodes)
        {
            var current = Modifiers.None;
            foreach (Node node in modifierNodes)
            {
                var result = Modifiers.None;
                switch (ast.GetSyntaxTag(node))
                {
                    case (int)CS.NodeType.PublicKeyword:
                        result = Modifiers.Public;
                        break;
                    case (int)CS.NodeType.PrivateKeyword:
                        result = Modifiers.Private;
                        break;
                    case (int)CS.NodeType.ProtectedKeyword:
                        result = Modifiers.Protected;
                        break;
                    case (int)CS.NodeType.InternalKeyword:
                        result = Modifiers.Internal;
                        break;
                    case (int)CS.NodeType.StaticKeyword:
                        result = Modifiers.Static;
                        break;
                    case (int)CS.NodeType.ReadonlyKeyword:
                        result = Modifiers.ReadOnly;
                        break;
                    case (int)CS.NodeType.ConstKeyword:
                        result = Modifiers.Const;
                        break;
                }

                current |= result;
            }

            return current;
        }

        private bool IsDocCommentLine(string lineContent)
        {
            return Regex.IsMatch(lineContent, @"( \t)*//().* ");
        }

        private bool IsEmpty(char ch)
        {
            switch (ch)
            {
                case '\t':
                case ' ':
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Only the list is new; the ItemGroup objects that are not split are the same instances,
        /// and the Id renumbering below writes to them.
        /// </summary>
        private IEnumerable<ItemGroup> SplitItemGroups(IEnumerable<ItemGroup> typeElementOrder)
        {
            // 0. Copy the list
            var itemGroups = new List<ItemGroup>(typeElementOrder);

            // 1. If an item group combines both static and non-static members, we should split it into two.
            for (int i = 0; i < itemGroups.Count;)
            {
                ItemGroup currentItemGroup = itemGroups[i];
                if (string.IsNullOrEmpty(currentItemGroup.Access) && currentItemGroup.CanSplitByAccess)
                {
                    itemGroups.Remove(currentItemGroup);
                    // The index does not advance after a split, so the inserted pieces are
                    // examined again and can be split further on static or constancy.
                    itemGroups.InsertRange(i, currentItemGroup.SplitByAccess());
                }
                else if (string.IsNullOrEmpty(currentItemGroup.Static) && currentItemGroup.CanSplitByStatic)
                {
                    itemGroups.Remove(currentItemGroup);
                    itemGroups.InsertRange(i, currentItemGroup.SplitByStatic());
                }
                else if (string.IsNullOrEmpty(currentItemGroup.Constancy) && currentItemGroup.CanSplitByConstancy)
                {
                    itemGroups.Remove(currentItemGroup);
                    itemGroups.InsertRange(i, currentItemGroup.SplitByConstancy());
                }
                else
                {
                    i++;
                }
            }

            // reset the item groups' ids to work with them
            int index = 0;
            // Ids 0..n-1 follow the final list order, and Format sorts groups by these ids.
            itemGroups.ForEach(x =>
            {
                x.Id = index;
                index++;
            });

            return itemGroups;
        }

        #endregion
    }
}
