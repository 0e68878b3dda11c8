using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Telerik.JustCode.CommonLanguageModel.Data;

namespace Telerik.JustCode.ComponentModel.Collections
{
    /// <summary>
    /// Shows the result nodes of a list in groups, one level per group description, each group
    /// ordered by name and its results by file and position. A result added to the list joins its
    /// groups at once; any other change of the list or of the group descriptions groups all results
    /// anew. With MergeLines, a line result on the same line of the same file as one already in its
    /// group is shown by that one, with its identifier as another region that stands out.
    /// </summary>
    public class FindResultsLightweightCollection : INotifyPropertyChanged
    {
        private static readonly LambdaSortDescription<SourceEntityNode> byPosition = new LambdaSortDescription<SourceEntityNode>(ComparePositions);

        private readonly ObservableCollection<SourceEntityNode> source;
        private LightweightCollectionViewGroup<SourceEntityNode> root;
        private Predicate<object> filter;

        public FindResultsLightweightCollection(ObservableCollection<SourceEntityNode> source)
        {
            this.source = source;
            this.GroupDescriptions = new ObservableCollection<GroupDescription>();
            this.GroupDescriptions.CollectionChanged += (sender, e) => this.Regroup();
            this.source.CollectionChanged += this.OnSourceChanged;
            this.Regroup();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool MergeLines { get; set; }

        public ObservableCollection<GroupDescription> GroupDescriptions { get; private set; }

        /// <summary>
        /// Which results show; all when null. Setting it groups the results anew.
        /// </summary>
        public Predicate<object> Filter
        {
            get
            {
                return this.filter;
            }

            set
            {
                this.filter = value;
                this.Regroup();
            }
        }

        /// <summary>
        /// The top level: the outer groups, and the results that belong to none.
        /// </summary>
        public ReadOnlyObservableCollection<object> Groups
        {
            get { return this.root.Items; }
        }

        public void ApplyActionToAllGroups(Action<CollectionViewGroup> action)
        {
            ForEach(this.root, action, null);
        }

        public void ApplyActionToAllLeaves(Action<SourceEntityNode> action)
        {
            ForEach(this.root, null, action);
        }

        private static void ForEach(CollectionViewGroup group, Action<CollectionViewGroup> groupAction, Action<SourceEntityNode> leafAction)
        {
            foreach (object item in group.Items)
            {
                var subGroup = item as CollectionViewGroup;
                if (subGroup != null)
                {
                    if (groupAction != null)
                    {
                        groupAction(subGroup);
                    }

                    ForEach(subGroup, groupAction, leafAction);
                }
                else if (leafAction != null)
                {
                    leafAction((SourceEntityNode)item);
                }
            }
        }

        /// <summary>
        /// The results, shown or not.
        /// </summary>
        public IEnumerable<SourceEntityNode> SourceCollection
        {
            get { return this.source; }
        }

        /// <summary>
        /// Groups the results anew, as their filter says.
        /// </summary>
        public void Refresh()
        {
            this.Regroup();
        }

        private void OnSourceChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (SourceEntityNode node in e.NewItems)
                {
                    this.Add(node);
                }
            }
            else
            {
                this.Regroup();
            }
        }

        private void Regroup()
        {
            this.root = new LightweightCollectionViewGroup<SourceEntityNode>(string.Empty, this.GroupDescriptions.Count == 0, byPosition);
            foreach (SourceEntityNode node in this.source)
            {
                this.Add(node);
            }

            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("Groups"));
            }
        }

        private void Add(SourceEntityNode node)
        {
            if (this.filter != null && !this.filter(node))
            {
                return;
            }

            var path = new List<LightweightCollectionViewGroup<SourceEntityNode>> { this.root };
            for (int level = 0; level < this.GroupDescriptions.Count; level++)
            {
                object name = this.GroupDescriptions[level].GroupNameFromItem(node, level, CultureInfo.CurrentCulture);
                if (name != null)
                {
                    path.Add(path[path.Count - 1].GetOrCreateSubGroup(name, true, level == this.GroupDescriptions.Count - 1));
                }
            }

            LightweightCollectionViewGroup<SourceEntityNode> group = path[path.Count - 1];
            if (this.MergeLines && this.MergeIntoLine(group, node as CodeNode))
            {
                return;
            }

            group.Add(node);
            foreach (LightweightCollectionViewGroup<SourceEntityNode> pathGroup in path)
            {
                pathGroup.IncreaseItemCount();
            }
        }

        private bool MergeIntoLine(CollectionViewGroup group, CodeNode node)
        {
            if (node == null)
            {
                return false;
            }

            SourceEntity entity = node.SourceEntity;
            CodeNode line = group.Items.OfType<CodeNode>().FirstOrDefault(other =>
                other.SourceEntity.Filepath.Equals(entity.Filepath) && other.SourceEntity.IdentifierSpan.StartLine == entity.IdentifierSpan.StartLine);
            if (line == null)
            {
                return false;
            }

            line.Data.AddRegionToBold(entity.IdentifierSpan, ((LineContentSourceEntity)entity).AccessType);
            return true;
        }

        private static int ComparePositions(SourceEntityNode x, SourceEntityNode y)
        {
            int result = string.Compare(x.SourceEntity.Filepath.Path, y.SourceEntity.Filepath.Path, StringComparison.OrdinalIgnoreCase);
            if (result == 0)
            {
                result = x.SourceEntity.IdentifierSpan.StartLine.CompareTo(y.SourceEntity.IdentifierSpan.StartLine);
            }

            return result != 0 ? result : x.SourceEntity.IdentifierSpan.StartColumn.CompareTo(y.SourceEntity.IdentifierSpan.StartColumn);
        }
    }
}
