/*
 * Stand-in for the grid view columns and child table definition of the maker's WPF control suite, which
 * is not available here. A column shows its cell template; a data column shows its cell template, or
 * else the member its binding names.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Telerik.Windows.Controls
{
    public class GridViewTableDefinition
    {
    }

    public class GridViewColumn : DataGridTemplateColumn
    {
    }

    public class GridViewDataColumn : GridViewColumn
    {
        public Binding DataMemberBinding { get; set; }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            if (this.CellTemplate != null || this.DataMemberBinding == null)
            {
                return base.GenerateElement(cell, dataItem);
            }

            var text = new TextBlock();
            text.SetBinding(TextBlock.TextProperty, this.DataMemberBinding);
            return text;
        }

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            if (this.CellTemplate != null || this.DataMemberBinding == null)
            {
                return base.GenerateEditingElement(cell, dataItem);
            }

            var text = new TextBox();
            text.SetBinding(TextBox.TextProperty, this.DataMemberBinding);
            return text;
        }
    }
}
