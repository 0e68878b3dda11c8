/*
 * Keeps a flat list of source entities and builds a tree of node view models from it that is
 * filtered, grouped level by level and optionally sorted by display text. Setting the filter or
 * group descriptors rebuilds the whole tree from the flat list. AddRange and RemoveRange instead
 * group only the changed entities and merge that partial tree into the live one, matching nodes by
 * equality. After a rebuild, an add or a remove, the root nodes are initialized and the visible
 * leaf count and filtered flag are recomputed and raised as property changes.
 */
namespace Telerik.JustCode.ComponentModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;

    using Telerik.JustCode.BaseClassLibraryExtensions;
    using Telerik.JustCode.ComponentModel.Collections;
    using Telerik.JustCode.CommonLanguageModel.Data;

    public class GroupingCollection : INotifyPropertyChanged
    {
        /// <summary>
        /// Master list of every entity added, whether or not the filter lets it through; Items
        /// exposes it read-only.
        /// </summary>
        protected ObservableCollection<SourceEntity> flatItems;

        readonly ReadOnlyObservableCollection<SourceEntity> flatItemsReadOnlyCollection;

        IList<GroupDescriptor> groupDescriptors;
        Predicate<SourceEntity> filter;
        ObservableCollection<NodeViewModel> nodes;

        /// <summary>
        /// Builds the leaf node for a single entity; every grouping level wraps the nodes it
        /// returns.
        /// </summary>
        readonly Func<SourceEntity, NodeViewModel> bottomItemCreateFunc;               

        bool isFiltered;
        int visibleItemsCount;

        readonly NodeComparer nodeComparer;

        public GroupingCollection(Func<SourceEntity, NodeViewModel> bottomItemCreateFunc)
        {
            this.flatItems = new ObservableCollection<SourceEntity>();
            this.flatItemsReadOnlyCollection = new ReadOnlyObservableCollection<SourceEntity>(this.flatItems);
            this.nodes = new ObservableCollection<NodeViewModel>();
            this.bottomItemCreateFunc = bottomItemCreateFunc;

            this.filter = sourceEntity => true;

            this.nodeComparer = new NodeComparer();
        }

        protected void OnNodesChanged()
        {
            // Root groups contribute their leaf counts and childless roots count as one each, so
            // roots A (3 leaves) and B (no children) give 4; with 5 entities in Items, IsFiltered
            // becomes true.
            int visibleItemsCount = this.Nodes.Where(node => node.Children.Count > 0).Sum(node => node.LeavesCount);
            visibleItemsCount += this.Nodes.Where(node => node.Children.Count == 0).Count();

            this.VisibleItemsCount = visibleItemsCount;
            this.IsFiltered = !(this.Items.Count ==  this.VisibleItemsCount);
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        public bool SortAlphabetically { get; set; }

        public ReadOnlyObservableCollection<SourceEntity> Items { get { return this.flatItemsReadOnlyCollection; } }

        public ObservableCollection<NodeViewModel> Nodes
        {
            get
            {
                return this.nodes;
            }
            private set
            {
                if (this.nodes != value)
                {
                    this.nodes = value;

                    this.OnPropertyChanged("Nodes");
                }
            }

        }

        /// <summary>
        /// Compared by reference, so changing the list in place does not regroup; assign a new list
        /// to rebuild the tree.
        /// </summary>
        public IList<GroupDescriptor> GroupDescriptors
        {
            get { return this.groupDescriptors; }
            set
            {
                if (this.groupDescriptors != value)
                {
                    this.groupDescriptors = value;

                    this.OnPropertyChanged("GroupDescriptors");
                    this.Regroup();
                }
            }
        }

        /// <summary>
        /// Defaults to accepting everything; assigning a new predicate rebuilds the tree from all
        /// stored entities.
        /// </summary>
        public Predicate<SourceEntity> Filter
        {
            get { return this.filter; }
            set
            {
                if (this.filter != value)
                {
                    this.filter = value;

                    this.OnPropertyChanged("Filter");
                    this.Regroup();
                }
            }
        }

        /// <summary>
        /// Only the new entities are grouped and the result is merged into the existing tree, so
        /// expanded nodes and their instances survive. All roots are then reinitialized and the
        /// counts refreshed.
        /// </summary>
        public void AddRange(IEnumerable<SourceEntity> itemsToAdd)            
        {
            this.flatItems.AddRange(itemsToAdd);
            var itemsToAddNodes = this.Group(itemsToAdd, this.SortAlphabetically);

            this.InitializeNodes(itemsToAddNodes);
            this.RemoveEmptyNodesFromRoot(itemsToAddNodes);

            this.AddNewItems(this.Nodes, itemsToAddNodes);                                  
            
            this.InitializeNodes();
        }

        public void Clear()
        {
            this.flatItems.Clear();
            this.Regroup();
        }

        public void ApplyActionToAllNodes(Action<NodeViewModel> action)
        {
            GroupingCollection.ApplayActionToAllChildren(this.Nodes, action);
        }

        public NodeViewModel FindNode(Predicate<NodeViewModel> predicate)
        {
            return GroupingCollection.FindChild(this.Nodes, predicate);
        }

        public bool IsFiltered
        {
            get { return this.isFiltered; }
            private set
            {
                if (this.isFiltered != value)
                {
                    this.isFiltered = value;

                    this.OnPropertyChanged("IsFiltered");
                }
            }
        }
        public int VisibleItemsCount
        {
            get { return this.visibleItemsCount; }
            private set
            {
                if (this.visibleItemsCount != value)
                {
                    this.visibleItemsCount = value;

                    this.OnPropertyChanged("VisibleItemsCount");
                }
            }
        }

        protected void OnPropertyChanged(String name)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Replaces the Nodes instance instead of editing it, so bound views get a "Nodes" change
        /// rather than collection changes.
        /// </summary>
        void Regroup()
        {
            this.Nodes = this.Group(this.flatItems, this.SortAlphabetically);
            this.RemoveEmptyNodesFromRoot(this.Nodes);
            this.InitializeNodes();
        }

        protected virtual void InitializeNodes()
        {
            foreach (var node in this.Nodes)
            {
                node.Initialize();
            }

            this.OnNodesChanged();
        }

        protected virtual void InitializeNodes(IEnumerable<NodeViewModel> nodes)
        {
            foreach (var node in nodes)
            {
                node.Initialize();
            }
        }

        /// <summary>
        /// A root whose IsEmpty is true is dropped and its children are appended after the
        /// remaining roots, lifting them one level. The ToList snapshot lets the loop edit the list
        /// it filtered.
        /// </summary>
        protected void RemoveEmptyNodesFromRoot(IList<NodeViewModel> nodesToRemove)
        {
            var nodesWithSingleRootChild = nodesToRemove.Where(node => node.IsEmpty).ToList();

            foreach (var node in nodesWithSingleRootChild)
            {
                nodesToRemove.Remove(node);

                foreach (var child in node.Children)
                {
                    nodesToRemove.Add(child);
                }
            }
        }

        /// <summary>
        /// Builds a chain of functions from the innermost leaf builder outward. Looping from the
        /// last descriptor to the first makes descriptor 0 the outermost level, so [A, B] yields x
        /// =&gt; Group0(x, A, y =&gt; Group0(y, B, leaves)).
        /// </summary>
        protected ObservableCollection<NodeViewModel> Group(IEnumerable<SourceEntity> itemsToGroup, bool sortAlphabetically)
        {
            itemsToGroup = itemsToGroup.Where(x => this.Filter(x));

            Func<IEnumerable<SourceEntity>, ObservableCollection<NodeViewModel>> func;

            if (sortAlphabetically)
            {
                func = sr =>
                {
                    var l = new List<NodeViewModel>(sr.Select(this.bottomItemCreateFunc));
                    l.Sort(this.nodeComparer);

                    return new ObservableCollection<NodeViewModel>(l);
                };
            }
            else
            {
                func = sr => new ObservableCollection<NodeViewModel>(sr.Select(this.bottomItemCreateFunc));
            }

            if (this.GroupDescriptors != null)
            {
                for (int i = this.GroupDescriptors.Count - 1; i >= 0; i--)
                {
                    // Copies func and the descriptor into locals so each lambda captures this
                    // level's values; capturing func itself would make the lambda call itself
                    // endlessly.
                    var accuCopy = func;
                    var groupDescriptor = this.GroupDescriptors[i];

                    func = x => this.Group0(x, groupDescriptor, accuCopy, sortAlphabetically);
                }
            }

            return func(itemsToGroup);
        }

        /// <summary>
        /// Depth-first, pre-order: a node gets the action before its descendants; null child lists
        /// are skipped.
        /// </summary>
        static void ApplayActionToAllChildren(IEnumerable<NodeViewModel> children, Action<NodeViewModel> action)
        {
            if (children == null)
            {
                return;
            }

            foreach (var child in children)
            {
                action(child);

                GroupingCollection.ApplayActionToAllChildren(child.Children, action);
            }
        }

        /// <summary>
        /// Depth-first search that returns the first match in pre-order, or null when nothing
        /// matches.
        /// </summary>
        static NodeViewModel FindChild(IEnumerable<NodeViewModel> children, Predicate<NodeViewModel> predicate)
        {
            if (children == null)
            {
                return null;
            }

            foreach (var child in children)
            {
                if (predicate(child))
                {
                    return child;
                }

                var foundInChild = GroupingCollection.FindChild(child.Children, predicate);

                if (foundInChild != null)
                {
                    return foundInChild;
                }
            }

            return null;
        }

        /// <summary>
        /// Merges a partial tree into the live one: a node that equals an existing one descends
        /// into its children, and any other node is inserted. Nodes are matched with IndexOf, so
        /// the node type's equality decides what counts as the same node.
        /// </summary>
        void AddNewItems(IList<NodeViewModel> nodes, IEnumerable<NodeViewModel> newNodes)
        {
            foreach (var node in newNodes)
            {
                var index = nodes.IndexOf(node);

                if (index >= 0)
                {
                    this.AddNewItems(nodes[index].Children, node.Children);
                }
                else if (this.SortAlphabetically)
                {
                    // A negative result is treated as the complement of the insertion point: with
                    // "A","C" and new "B", the search gives -2 and ~(-2) is 1.
                    var newItemIndex = nodes.BinarySearch(node, this.nodeComparer);
                    int insertIndex = newItemIndex >= 0 ? newItemIndex : ~newItemIndex;
                    nodes.Insert(insertIndex, node);
                }
                else
                {
                    nodes.Add(node);
                }
            }
        }        

        /// <summary>
        /// Groups entities by the descriptor's key and builds each group node from the group's
        /// first entity. Children come from the next level down; empty children are replaced by
        /// their own children. A group left without children gets a null display text, which makes
        /// it sort first.
        /// </summary>
        ObservableCollection<NodeViewModel> Group0(IEnumerable<SourceEntity> items, GroupDescriptor groupDescriptor, Func<IEnumerable<SourceEntity>, ObservableCollection<NodeViewModel>> childrenSelector, bool sortAlphabetically)
        {
            var nodes = items.GroupBy(groupDescriptor.GroupBy).Select(g =>
            {
                NodeViewModel node = groupDescriptor.CreateFunc(g.First());

                node.Children = childrenSelector(g);
                
                if (node.Children.Count > 0)
                {
                    var emptyChildren = node.Children.Where(c => c.IsEmpty).ToList();

                    foreach (var child in emptyChildren)
                    {
                        node.Children.Remove(child);

                        foreach (var grandChild in child.Children)
                        {
                            node.Children.Add(grandChild);
                        }
                    }
                }

                if (node.Children.Count == 0)
                {
                    node.DisplayText = null;
                }

                return node;
            });

            // Sorting materialises the lazy Select, so each group node is created once.
            if (sortAlphabetically)
            {
                var l = new List<NodeViewModel>(nodes);
                l.Sort(this.nodeComparer);
                nodes = l;
            }

            return new ObservableCollection<NodeViewModel>(nodes);
        }

        /// <summary>
        /// Removes the entities from the flat list, then groups just those entities and removes the
        /// matching nodes from the live tree. Sorting is skipped because matching uses equality,
        /// not position.
        /// </summary>
        public void RemoveRange(IEnumerable<SourceEntity> itemsToRemove)
        {
            foreach (var i in itemsToRemove)
            {
                this.flatItems.Remove(i);
            }

            var newNodes = this.Group(itemsToRemove, false);
            this.RemoveEmptyNodesFromRoot(newNodes);
            this.RemoveItems(this.Nodes, newNodes);

            this.InitializeNodes();
        }

        /// <summary>
        /// A matched leaf is removed directly. A matched group first loses the matching descendants
        /// and is removed only if that leaves it with no children. Nodes that are not found are
        /// ignored.
        /// </summary>
        void RemoveItems(ObservableCollection<NodeViewModel> nodes, IEnumerable<NodeViewModel> newNodes)
        {
            foreach (var node in newNodes)
            {
                var index = nodes.IndexOf(node);

                if (index >= 0)
                {
                    if (node.Children.Count > 0)
                    {
                        this.RemoveItems(nodes[index].Children, node.Children);

                        if (nodes[index].Children.Count == 0)
                        {
                            nodes.RemoveAt(index);
                        }
                    }
                    else
                    {
                        nodes.RemoveAt(index);
                    }
                }
            }
        }

        /// <summary>
        /// Orders by display text, with null treated as an empty string; string.CompareTo uses the
        /// current culture.
        /// </summary>
        class NodeComparer : IComparer<NodeViewModel>
        {
            public int Compare(NodeViewModel x, NodeViewModel y)
            {
                string leftString = x.DisplayText ?? string.Empty;
                string rightString = y.DisplayText ?? string.Empty;

                return leftString.CompareTo(rightString);
            }
        }
    }    
}
