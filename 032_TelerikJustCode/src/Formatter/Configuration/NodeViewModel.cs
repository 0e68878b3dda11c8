/*
 * Base node for the settings tree: a settable name, a child list created empty in the constructor
 * so it is never null, and a PropertyChanged event that subclasses raise through
 * OnPropertyChanged, which does nothing when no handler is attached.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Telerik.JustCode.Formatter.Configuration
{
	public class NodeViewModel : INotifyPropertyChanged
	{
		public string Name { get; set; }
		public ObservableCollection<NodeViewModel> Children { get; private set; }

		public NodeViewModel()
		{
			this.Children = new ObservableCollection<NodeViewModel>();
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
