/*
 * An immutable pair of display text and rule identifier, used as an item in the rule combo boxes:
 * the grid shows Text and binds its selection to NamingRuleIdentifier.
 */
using System.ComponentModel;

namespace Telerik.JustCode.CodeSytleSettingsUI
{
    public class NamingRuleViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// For the "Disabled" entry both values are the same string. The view tests Text, while the
        /// option view model filters on NamingRuleIdentifier.
        /// </summary>
        public string Text { get; private set; }
        public string NamingRuleIdentifier { get; private set; }
       
        public NamingRuleViewModel(string text, string namingRuleIdentifier)
        {
            this.Text = text;
            this.NamingRuleIdentifier = namingRuleIdentifier;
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
