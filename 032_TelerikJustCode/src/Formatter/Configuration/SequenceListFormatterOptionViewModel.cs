/*
 * Reorderable list of plain strings. All moving, selection and modification tracking come from
 * ReorderingFormatterOptionViewModel with T as string; this class only fixes that type argument
 * and forwards its constructor arguments.
 */
using System;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Settings.Collections;
using Telerik.JustCode.UserInterface.Configuration;

namespace Telerik.JustCode.Formatter.Configuration
{
    public class SequenceListFormatterOptionViewModel : ReorderingFormatterOptionViewModel<string>
    {
        public SequenceListFormatterOptionViewModel(CodeStyleOptionUIMetadata formatterOption,
            StringProjectionList<string> option, Func<string, string> formatPreviewText, IConfigurationDialog configurationDialog)
            : base(formatterOption, option, formatPreviewText, configurationDialog)
        {
        }
    }
}
