/*
 * Adds a Space-key shortcut to the member grid that flips ShouldArrange for every selected row at
 * once.
 */
namespace Telerik.JustCode.Integration.JustMock
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows.Controls;
	using System.Windows.Input;

	using Telerik.Windows.Controls.GridView;

	internal class ArrangeMockKeyboardCommandProvider : DefaultKeyboardCommandProvider
	{
		private readonly GridViewDataControl parentGrid;

		public ArrangeMockKeyboardCommandProvider(GridViewDataControl grid)
			: base(grid)
		{
			this.parentGrid = grid;
		}

		public override IEnumerable<ICommand> ProvideCommandsForKey(Key key)
		{
			if (key == Key.Space)
			{
				ToggleUserCodeFilter();
			}

			// The default commands for Space are still returned, so the grid's usual handling of
			// the key runs after the toggle.
			return base.ProvideCommandsForKey(key);
		}

		private void ToggleUserCodeFilter()
		{
			object lastSelectedItem = this.parentGrid.SelectedItems.LastOrDefault();

			if (lastSelectedItem == null)
			{
				return;
			}

			// The new state is the opposite of the last selected row's, so with three rows
			// selected and the last one checked, Space unchecks all three.
			bool isVisible = !(lastSelectedItem as MemberDataModel).ShouldArrange;
			MemberDataModel model;

			foreach (object item in parentGrid.SelectedItems)
			{
				model = item as MemberDataModel;

				model.ShouldArrange = isVisible;
			}
		}
	}
}
