/*
 * Builds a tri-state checkbox tree over an IDE settings tree, with one node per visible group and
 * every choice kept in one dictionary shared by the whole tree. A node sets its own state first,
 * then builds its children. It becomes indeterminate when any child is stored unchecked, is unseen
 * and risky, or is itself indeterminate, and it becomes unchecked when all visible children are.
 * Setting IsEnabled writes the choice into the underlying group and the dictionary and, for true
 * or false, into all descendants.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CloudSync.UI
{	
	public sealed class VsSettingsTreeViewModel : INotifyPropertyChanged
	{
		private readonly IVsSettingsTree settingsTree;
		private readonly ObservableCollection<VsSettingsTreeViewModel> childTrees;
		private readonly string uniqueKey;
		private readonly bool isExpanded;
		private bool? isEnabled;
		private readonly Dictionary<string, bool> settingsState;

		public VsSettingsTreeViewModel(IVsSettingsTree settingsTree, Dictionary<string, bool> settingsState)
			: this(settingsTree, settingsState, false)
		{
		}

		public VsSettingsTreeViewModel(IVsSettingsTree settingsTree, Dictionary<string, bool> settingsState, bool isExpanded)
		{
			this.uniqueKey = GetUniqueKey(settingsTree);
			this.settingsState = settingsState;
			this.settingsTree = settingsTree;
			this.isExpanded = isExpanded;
			this.childTrees = new ObservableCollection<VsSettingsTreeViewModel>();
			SetInitialEnabled();
			// Initialize after the current IsEnabled is set
			InitializeChildTrees(settingsTree);
		}

		private string GetUniqueKey(IVsSettingsTree settingsTree)
		{
			// For example, RegisteredName A and Package P give the key A/P.
			return settingsTree.RegisteredName + "/" + settingsTree.Package;
		}

		private void SetInitialEnabled()
		{
			if (this.settingsState.ContainsKey(uniqueKey))
			{
				this.isEnabled = this.settingsState[uniqueKey];
			}
			else
			{
				// An unseen group follows its own flag but starts unchecked if it carries a
				// security risk; storing the result lets later dialogs reuse it.
				this.isEnabled = this.settingsTree.IsEnabled && !settingsTree.HasSecurityRisk;
				this.settingsState[uniqueKey] = this.isEnabled.Value;
			}
		}

		private void InitializeChildTrees(IVsSettingsTree settingsTree)
		{
			var visibleChildTrees = new List<IVsSettingsTree>(settingsTree.ChildTrees.Where(t => t.IsVisible));

			int notSelected = 0;
			foreach (var child in visibleChildTrees)
			{
				var childUniqueKey = GetUniqueKey(child);
				// Checked before the child is built, because the child constructor stores its own
				// key.
				bool containsChild = this.settingsState.ContainsKey(childUniqueKey);

				bool isNotSelected = containsChild && !this.settingsState[childUniqueKey];

				var childTree = new VsSettingsTreeViewModel(child, this.settingsState);

				// && binds tighter than ||, so this reads: stored as false, or unseen with a
				// security risk, or the child is indeterminate.
				if ((containsChild && isNotSelected) || (!containsChild && childTree.HasSecurityRisk || childTree.IsEnabled == null))
				{
					this.isEnabled = null;
					// An indeterminate parent is stored as true, while its group's own flag is set
					// to false.
					this.settingsState[uniqueKey] = true;
					this.settingsTree.IsEnabled = false;
					notSelected++;
				}

				this.childTrees.Add(childTree);
			}

			// With three visible children all counted here, 3 equals 3 and the parent becomes
			// unchecked. With two of three it stays indeterminate, and with no visible children it
			// keeps its own state.
			if (notSelected > 0 && notSelected == visibleChildTrees.Count) // All child trees are not enabled
			{
				this.IsEnabled = false;
				this.settingsState[uniqueKey] = false;
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public string DisplayName
		{
			get
			{
				return this.settingsTree.DisplayName;
			}
		}

		public string Description
		{
			get
			{
				return this.settingsTree.Description;
			}
		}

		public bool HasSecurityRisk
		{
			get
			{
				return settingsTree.HasSecurityRisk;
			}
		}

		public IVsSettingsTree SettingsTree
		{
			get
			{
				return settingsTree;
			}
		}

		public ObservableCollection<VsSettingsTreeViewModel> ChildTrees
		{
			get
			{
				return this.childTrees;
			}
		}

		public bool? IsEnabled
		{
			get
			{
				return isEnabled;
			}

			set
			{
				// A null value enables the group and leaves the children as they are.
				if (value == null)
				{
					this.settingsTree.IsEnabled = true;
					this.settingsState[uniqueKey] = true;
				}
				else
				{
					this.settingsTree.IsEnabled = value.Value;
					this.settingsState[uniqueKey] = value.Value;
					foreach (var child in this.ChildTrees)
					{
						child.IsEnabled = value;
					}
				}

				this.isEnabled = value;
				OnPropertyChanged("IsEnabled");
			}
		}

		public bool IsExpanded
		{
			get
			{
				return isExpanded;
			}
		}

		private void OnPropertyChanged(string propertyName)
		{
			var h = PropertyChanged;
			if (h != null)
			{
				h(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
