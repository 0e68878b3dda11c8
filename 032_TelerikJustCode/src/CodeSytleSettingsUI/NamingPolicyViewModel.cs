/*
 * Adapts one secondary NamingPolicy into a bindable row for the nested grid. Prefix, Suffix and
 * RuleIdentifier read and write the wrapped policy object directly, so an edit lands on the same
 * instance that the owning option holds in its stored list. Each setter raises PropertyChanged
 * only when the new value differs from the current one.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.CodeSytleSettingsUI
{
    public class NamingPolicyViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// This is the same instance that the owning option keeps in its Value list, not a copy.
        /// </summary>
        private readonly NamingPolicy namingPolicy;
        /// <summary>
        /// Used as the item source of the row's rule combo box. One list, with no "Disabled" entry,
        /// is shared by every secondary row of the same option.
        /// </summary>
        private readonly List<NamingRuleViewModel> namingRuleViewModels;
          
        public NamingPolicyViewModel(NamingPolicy namingPolicy, List<NamingRuleViewModel> namingRuleViewModels)
        {
            this.namingPolicy = namingPolicy;
            this.namingRuleViewModels = namingRuleViewModels;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public NamingPolicy NamingPolicy
        { 
            get { return namingPolicy; }
        }

        public List<NamingRuleViewModel> NamingRuleViewModels
        { 
            get { return namingRuleViewModels; }
        }

        public string Prefix
        {
            get { return this.namingPolicy.Prefix; }
            set
            {
                if (this.namingPolicy.Prefix != value)
                {
                    this.namingPolicy.Prefix = value;
                    this.OnPropertyChanged("Prefix");
                }
            }
        }

        public string RuleIdentifier
        {
            get { return this.namingPolicy.RuleIdentifier; }
            set
            {
                // The combo box writes the NamingRuleIdentifier of the chosen item here through
                // its SelectedValue binding.
                if (this.namingPolicy.RuleIdentifier != value)
                {
                    this.namingPolicy.RuleIdentifier = value;
                    this.OnPropertyChanged("RuleIdentifier");
                }
            }
        }

        public string Suffix
        {
            get { return this.namingPolicy.Suffix; }
            set
            {
                if (this.namingPolicy.Suffix != value)
                {
                    this.namingPolicy.Suffix = value;
                    this.OnPropertyChanged("Suffix");
                }
            }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is tested for null because nothing may be subscribed yet.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
