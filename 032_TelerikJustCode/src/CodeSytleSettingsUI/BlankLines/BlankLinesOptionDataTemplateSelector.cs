/*
 * Chooses how a blank-line pair is shown: the simple template when its description is null or
 * empty, the described template otherwise; any item that is not a BlankLinesOptionViewModel makes
 * the cast throw.
 */
using System.Windows;
using System.Windows.Controls;

namespace Telerik.JustCode.CodeSytleSettingsUI.BlankLines
{
	public class BlankLinesOptionDataTemplateSelector : DataTemplateSelector
	{
		public DataTemplate SimpleItemTemplate { get; set; }
		public DataTemplate DescriptedItemTemplate { get; set; }

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			var spaces = (BlankLinesOptionViewModel)item;

			if (spaces.Description == string.Empty || spaces.Description == null)
			{
				return this.SimpleItemTemplate;
			}

			return this.DescriptedItemTemplate;
		}
	}
    
}
