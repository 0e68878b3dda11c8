using Telerik.JustCode.CommonLanguageModel.Data;

namespace Telerik.JustCode.ComponentModel
{
    /// <summary>
    /// A result node for a source entity, which the user may check where results have check boxes.
    /// Nodes of equal entities are equal.
    /// </summary>
    public class SourceEntityNode : NodeViewModel
    {
        private bool? isChecked;

        public SourceEntityNode(string displayText, SourceEntity sourceEntity)
            : base(displayText)
        {
            this.SourceEntity = sourceEntity;
        }

        public SourceEntity SourceEntity { get; private set; }

        public bool? IsChecked
        {
            get
            {
                return this.isChecked;
            }
            set
            {
                if (this.isChecked != value)
                {
                    this.isChecked = value;
                    this.OnPropertyChanged("IsChecked");
                }
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as SourceEntityNode;
            return other != null && Equals(other.SourceEntity, this.SourceEntity);
        }

        public override int GetHashCode()
        {
            return this.SourceEntity != null ? this.SourceEntity.GetHashCode() : 0;
        }
    }
}
