/*
 * View model for an integer option that exposes lower and upper bounds and a step for numeric
 * editing, taken from numeric metadata when it is available.
 */
namespace Telerik.JustCode.Formatter.Configuration
{
    using System;

    using Telerik.JustCode.CodeStyleSettings.General;
    using Telerik.JustCode.Settings.Options;
    using Telerik.JustCode.UserInterface.Configuration;

    public class IntFormatterOptionViewModel : CodeStyleOptionViewModel<int>
    {
        public int MinValue { get; private set; }

        public int MaxValue { get; private set; }

        public int ChangeStep { get; private set; }

        public IntFormatterOptionViewModel(
            CodeStyleOptionUIMetadata formatterOption,
            StringBasedSettingsOption<int> option,
            Func<string, string> formatPreviewText,
            IConfigurationDialog configurationDialog)
            : base(formatterOption, option, formatPreviewText, configurationDialog)
        {
            // Metadata of any other type yields null here, so the else branch applies.
            var numericFormatterOptionMetadata = formatterOption as NumericCodeStyleOptionUIMetadata;
            if (numericFormatterOptionMetadata != null)
            {
                // The bounds and the step are cast to int from the metadata's values.
                this.MinValue = (int)numericFormatterOptionMetadata.MinValue;
                this.MaxValue = (int)numericFormatterOptionMetadata.MaxValue;
                this.ChangeStep = (int)numericFormatterOptionMetadata.ChangeStep;
            }
            else
            {
                // Without numeric metadata the full int range is allowed, with a step of 1.
                this.MinValue = int.MinValue;
                this.MaxValue = int.MaxValue;
                this.ChangeStep = 1;
            }
        }
    }
}
