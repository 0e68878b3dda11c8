namespace Telerik.JustCode.Formatter.Configuration
{
    using System.Collections.Generic;

    using Telerik.JustCode.CodeStyleSettings.General;
    using Telerik.JustCode.Settings.Options;
    using Telerik.JustCode.UserInterface.Configuration;

    /// <summary>
    /// An option that takes one of a fixed list of values (the members of an enumeration, or the member
    /// names an option keeps as text); toggling it steps to the next value, after the last to the first.
    /// </summary>
    public class ChoiceOptionViewModel<T> : CodeStyleOptionViewModel<T>
    {
        private readonly IList<T> values;

        public ChoiceOptionViewModel(CodeStyleOptionUIMetadata codeStyleOption, ISettingsOption<T> option, IList<T> values, IConfigurationDialog configurationDialog)
            : base(codeStyleOption, option, null, configurationDialog)
        {
            this.values = values;
        }

        public override void ToggleValue()
        {
            this.Value = this.values[(this.values.IndexOf(this.Value) + 1) % this.values.Count];
        }
    }
}
