/*
 * Keeps the state behind a find-results panel. Found source entities are wrapped as nodes in an
 * observable list, and a FindResultsLightweightCollection built over that list shows them under
 * the active grouping. Callers feed results through Add, possibly in several batches, and the flag
 * passed with a batch drives SearchFinished. Choosing a grouping by name swaps the group
 * descriptions on the view. The expand and collapse commands change a default shared by all group
 * nodes and also update every existing group. Goto forwards a result to the owner's navigation
 * delegate, and checked leaves can be read back as entities.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Telerik.JustCode.ComponentModel.Collections;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.BaseClassLibraryExtensions;
using Telerik.JustCode.Logging;

namespace Telerik.JustCode.ComponentModel
{
	public class FindResultsViewModel : INotifyPropertyChanged
	{
		/// <summary>
		/// Navigation delegate supplied by the owner; when it is null, Goto does nothing.
		/// </summary>
		readonly Action<SourceEntity, bool> gotoAction;
		ImageSource expandAllImageSource;
		ImageSource collapseAllImageSource;
		ICommand collapseAllCommand;
		ICommand expandAllCommand;
		FindResultsLightweightCollection results;
		/// <summary>
		/// Backing list that Results is constructed over; Add, Remove and ClearResults change only
		/// this list.
		/// </summary>
		readonly ObservableCollection<SourceEntityNode> underlyingCollection;
		/// <summary>
		/// Holds the very list instance stored in GroupDescriptors, not a copy, because
		/// ApplyGroupDescriptor assigns pair.Value directly.
		/// </summary>
		List<GroupDescription> appliedGroupDescriptors;
		FontFamily codeFontFamily;
		double codeFontSize;
		bool checkBoxes;
		bool isSearchFinished;
		bool isFiltered;

		public bool IsFiltered
		{
			get
			{
				return this.isFiltered;
			}
			set
			{
				// Notifies only on a real change, as do the other setters in this class.
				if (this.isFiltered != value)
				{
					this.isFiltered = value;
					this.OnPropertyChanged("IsFiltered");
				}
			}
		}

		public event EventHandler SearchFinished;

		public ImageSource ExpandAllImageSource
		{
			get
			{
				// Created on first read and cached; a derived class may replace it through the
				// protected setter, which raises the notification.
				if (this.expandAllImageSource == null)
				{
					this.expandAllImageSource = new BitmapImage(new Uri("pack://application:,,,/Telerik.JustCode.UserInterface;component/Icons/expand.png"));
				}
				return this.expandAllImageSource;
			}
			protected set
			{
				this.expandAllImageSource = value;
				this.OnPropertyChanged("ExpandAllImageSource");
			}
		}

		public ImageSource CollapseAllImageSource
		{
			get
			{
				if (this.collapseAllImageSource == null)
				{
					this.collapseAllImageSource = new BitmapImage(new Uri("pack://application:,,,/Telerik.JustCode.UserInterface;component/Icons/collapse.png"));
				}
				return this.collapseAllImageSource;
			}
			protected set
			{
				this.collapseAllImageSource = value;
				this.OnPropertyChanged("CollapseAllImageSource");
			}
		}

		public FindResultsViewModel(Action<SourceEntity, bool> gotoAction, bool mergeLines)
		{
			this.gotoAction = gotoAction;

			// The backing list must exist before Results is created over it, and groupProperties
			// must exist before the default descriptions capture it, because every group node
			// built later shares that instance.
			this.underlyingCollection = new ObservableCollection<SourceEntityNode>();
			this.Results = new FindResultsLightweightCollection(this.underlyingCollection);
			this.Results.MergeLines = mergeLines;
			this.groupProperties = new FindResultsGroupProperties();
			// No grouping is applied yet; AppliedGroupDescriptors stays null until it is set
			// directly or through ApplyGroupDescriptor.
			this.GroupDescriptors = GroupDescriptorsNames.GetDefaultGroupDescriptions(this.groupProperties);
		}

		public virtual List<GroupDescription> AppliedGroupDescriptors
		{
			get
			{
				return this.appliedGroupDescriptors;
			}
			set
			{
				// Comparison is by reference, so assigning the same list instance again neither
				// notifies nor regroups.
				if (this.appliedGroupDescriptors != value)
				{
					this.appliedGroupDescriptors = value;
					this.OnPropertyChanged("AppliedGroupDescriptors");
					// Listeners are notified before the view's group descriptions are replaced.
					this.ApplyGroupDescriptors(value);
				}
			}
		}

		private void ApplyGroupDescriptors(IEnumerable<GroupDescription> groupDescriptors)
		{
			// Clearing first makes this a replacement rather than an append; the empty None list
			// leaves no group descriptions.
			this.Results.GroupDescriptions.Clear();
			this.Results.GroupDescriptions.AddRange(groupDescriptors);
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public ICommand CollapseAllCommand
		{
			get
			{
				if (this.collapseAllCommand == null)
				{
                    this.collapseAllCommand = new DelegateCommand(delegate ()
					{
						// The shared default is changed as well as the existing groups, because
						// the grouping lambdas build every group node with this same
						// groupProperties instance.
						this.groupProperties.IsExpandedByDefault = false;
						this.Results.ApplyActionToAllGroups(delegate(CollectionViewGroup node)
						{
							// Group names are the view models returned by the grouping lambdas; a
							// null name, which comes from a result with an empty label, is
							// skipped.
							var model = (node.Name as FindResultsGroupNodeViewModel);
							if (model != null)
							{
								model.IsExpanded = false;
							}
						});
					});
				}
				return this.collapseAllCommand;
			}
		}

		public ICommand ExpandAllCommand
		{
			get
			{
				if (this.expandAllCommand == null)
				{
                    this.expandAllCommand = new DelegateCommand(delegate ()
					{
						// Same steps as CollapseAllCommand, but with true.
						this.groupProperties.IsExpandedByDefault = true;
						this.Results.ApplyActionToAllGroups(delegate(CollectionViewGroup node)
						{
							var model = (node.Name as FindResultsGroupNodeViewModel);
							if (model != null)
							{
								model.IsExpanded = true;
							}
						});
					});
				}
				return this.expandAllCommand;
			}
		}

		public FindResultsLightweightCollection Results
		{
			get
			{
				return this.results;
			}
			private set
			{
				if (this.results != value)
				{
					this.results = value;
					this.OnPropertyChanged("Results");
				}
			}
		}

		public FontFamily CodeFontFamily
		{
			get
			{
				return this.codeFontFamily;
			}
			set
			{
				if (codeFontFamily != value)
				{
					this.codeFontFamily = value;
					this.OnPropertyChanged("CodeFontFamily");
				}
			}
		}

		public double CodeFontSize
		{
			get
			{
				return this.codeFontSize;
			}
			set
			{
				if (this.codeFontSize != value)
				{
					this.codeFontSize = value;
					this.OnPropertyChanged("CodeFontSize");
				}
			}
		}

		public bool CheckBoxes
		{
			get
			{
				return this.checkBoxes;
			}
			set
			{
				if (this.checkBoxes != value)
				{
					this.checkBoxes = value;
					this.OnPropertyChanged("CheckBoxes");
				}
			}
		}

		public bool IsSearchFinished
		{
			get
			{
				return this.isSearchFinished;
			}
			private set
			{
				if (this.isSearchFinished != value)
				{
					this.isSearchFinished = value;
					this.OnPropertyChanged("IsSearchFinished");
					// SearchFinished fires only on a change from false to true, so further batches
					// passing true raise nothing; a batch passing false resets the flag, and the
					// next true fires it again.
					if (value)
					{
						this.OnSearchFinished();
					}
				}
			}
		}

		protected virtual void OnSearchFinished()
		{
			if (this.SearchFinished != null)
			{
				this.SearchFinished(this, EventArgs.Empty);
			}
		}

		public Dictionary<string, List<GroupDescription>> GroupDescriptors
		{
			get;
			private set;
		}

		protected void ApplyGroupDescriptor(string groupDescriptorName)
		{
			// Linear search by key; a name matching no entry falls back to the Namespace, Type and
			// Member grouping. For example, "Project and File" applies project-then-file levels,
			// while a misspelled name applies the three namespace levels.
			foreach (var pair in this.GroupDescriptors)
			{
				if (pair.Key == groupDescriptorName)
				{
					this.AppliedGroupDescriptors = pair.Value;

					return;
				}
			}

			this.AppliedGroupDescriptors = this.GroupDescriptors[GroupDescriptorsNames.NamespaceTypeMember];
		}

		public void Goto(SourceEntity entity, bool keepFocus)
		{
			if (entity == null)
			{
				return;
			}

			if (this.gotoAction == null)
			{
				return;
			}

			// Entities without a file path or without an identifier span are ignored, so the
			// delegate is only called with a location to go to.
			if (!entity.Filepath.Equals(FilePath.None))
			{
				if (entity.IdentifierSpan != CodeSpan.None)
				{
					this.gotoAction(entity, keepFocus);
				}
			}
		}

		public void Add(IEnumerable<SourceEntity> entities, bool isSearchFinished)
		{
			foreach (var entity in entities)
			{
				// Each entity becomes one node; the finished flag is set only after the whole
				// batch is added, so SearchFinished listeners see all of its nodes.
				this.underlyingCollection.Add(this.CreateNode(entity));
			}
			this.IsSearchFinished = isSearchFinished;
		}

		public void Add(IEnumerable<SourceEntity> entities)
		{
			// Treats the given entities as the complete result, so the search counts as finished.
			this.Add(entities, true);
		}

		public void Remove(IEnumerable<SourceEntity> entities)
		{
			foreach (var entity in entities)
			{
				// Builds a new node for each entity, so a stored node is removed only if the
				// list's default equality check matches it to that new node.
				this.underlyingCollection.Remove(this.CreateNode(entity));
			}
		}

		public virtual void ClearResults()
		{
			// Leaves IsSearchFinished and the applied grouping unchanged.
			this.underlyingCollection.Clear();
		}

		public List<SourceEntity> GetAllCheckedEntities()
		{
			var checkedEntities = new List<SourceEntity>();

			this.Results.ApplyActionToAllLeaves(delegate(SourceEntityNode entityNode)
			{
				// IsChecked is a nullable bool; only leaves with a definite true are collected, so
				// unchecked and indeterminate leaves are skipped.
				if (entityNode != null && entityNode.IsChecked != null && entityNode.IsChecked.Value)
				{
					checkedEntities.Add(entityNode.SourceEntity);
				}
			});

			return checkedEntities;
		}

		protected virtual void OnPropertyChanged(string name)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(name));
			}
		}

		SourceEntityNode CreateNode(SourceEntity entity)
		{
			// Line results become CodeNode items that carry highlighted line text, the current
			// code font and the entity's own checked state; all other entities become plain nodes
			// labeled with their name.
			var lineContentSourceEntity = entity as LineContentSourceEntity;
			if (lineContentSourceEntity != null)
			{
				var data = new HighlightingTextData(entity.Name, lineContentSourceEntity.Highlighting, entity.IdentifierSpan, lineContentSourceEntity.AccessType);
				var node = new CodeNode(lineContentSourceEntity, data, this.CodeFontFamily) { IsChecked = lineContentSourceEntity.IsChecked };
				return node;
			}
			return new SourceEntityNode(entity.Name, entity);
		}

		/// <summary>
		/// Shared by every group node the default descriptions create; the expand and collapse
		/// commands change its default.
		/// </summary>
		readonly FindResultsGroupProperties groupProperties;
	}
}
