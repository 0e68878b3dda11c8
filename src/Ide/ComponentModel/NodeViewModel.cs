using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Telerik.JustCode.ComponentModel
{
    /// <summary>
    /// A node of a tree of results: its text and its child nodes. A node without text is empty:
    /// its children stand in its place. Initialize counts the leaves below the node (a node without
    /// children counts as one leaf). Nodes of one type with the same text are equal, so a tree built
    /// again matches the nodes of the shown one.
    /// </summary>
    public class NodeViewModel : INotifyPropertyChanged
    {
        private string displayText;
        private ObservableCollection<NodeViewModel> children = new ObservableCollection<NodeViewModel>();

        public NodeViewModel(string displayText)
        {
            this.displayText = displayText;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string DisplayText
        {
            get
            {
                return this.displayText;
            }
            set
            {
                if (this.displayText != value)
                {
                    this.displayText = value;
                    this.OnPropertyChanged("DisplayText");
                }
            }
        }

        public ObservableCollection<NodeViewModel> Children
        {
            get
            {
                return this.children;
            }
            set
            {
                this.children = value ?? new ObservableCollection<NodeViewModel>();
                this.OnPropertyChanged("Children");
            }
        }

        public bool IsEmpty
        {
            get { return string.IsNullOrEmpty(this.displayText); }
        }

        public int LeavesCount { get; private set; }

        public void Initialize()
        {
            foreach (NodeViewModel child in this.children)
            {
                child.Initialize();
            }

            this.LeavesCount = this.children.Count == 0 ? 1 : this.children.Sum(child => child.LeavesCount);
            this.OnPropertyChanged("LeavesCount");
        }

        public override bool Equals(object obj)
        {
            return obj != null && obj.GetType() == this.GetType() && ((NodeViewModel)obj).displayText == this.displayText;
        }

        public override int GetHashCode()
        {
            return this.displayText != null ? this.displayText.GetHashCode() : 0;
        }

        protected void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
