/*
 * Wraps a stored XML attribute layout setting so a settings view can bind to it, show a preview
 * and cycle its value. AttributeFormatting reads and writes the base Value and raises a change
 * notice only when the value really changes. ToggleValue moves the setting through a fixed cycle
 * of three layouts, and ClickedCommand only marks the option as selected.
 */
using System;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.UserInterface.Configuration;
using Telerik.JustCode.Formatter.Configuration;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Settings.Options;
using Telerik.JustCode.ComponentModel;

namespace Telerik.JustCode.Formatter.Configuration
{
    public class XmlAttributesFormattingOptionViewModel : CodeStyleOptionViewModel<XmlAttributeFormatting>
    {
        public XmlAttributeFormatting AttributeFormatting
        {
            get { return this.Value; }
            set
            {
                // Comparing first keeps repeated assignments of the same layout from raising extra
                // notices. The notice names AttributeFormatting, so bindings to this property
                // refresh.
                if (this.Value != value)
                {
                    this.Value = value;
                    OnPropertyChanged("AttributeFormatting");
                }
            }
        }

        public XmlAttributesFormattingOptionViewModel(CodeStyleOptionUIMetadata formatterOption, StringBasedSettingsOption<XmlAttributeFormatting> option, Func<string, string> formatPreviewText, IConfigurationDialog configurationDialog)
            : base(formatterOption, option, formatPreviewText, configurationDialog)
        {
            // A click only selects the option in the list. It leaves the layout unchanged, because
            // changing it is ToggleValue's job.
            this.ClickedCommand = new DelegateCommand(() =>
            {
                this.IsSelected = true;
            });
            this.AttributeFormatting = this.Value;
        }

        public DelegateCommand ClickedCommand
        {
            get;
            set;
        }

        public string Preview
        {
            // Built on every read by the delegate given to the constructor, applied to the
            // option's selected preview. No change notice is raised for Preview here.
            get { return this.formatPreviewText(this.codeStyleOption.SelectedPreview); }
        }

        public override void ToggleValue()
        {
            // The cycle is None, then OnOwnLinesRestAtOwnLine, then SingleLine, then back to None.
            // For example, three toggles starting from SingleLine give None,
            // OnOwnLinesRestAtOwnLine and SingleLine.
            switch (this.AttributeFormatting)
            {
                case XmlAttributeFormatting.None:
                    this.AttributeFormatting = XmlAttributeFormatting.OnOwnLinesRestAtOwnLine;
                    break;
                case XmlAttributeFormatting.OnOwnLinesRestAtOwnLine:
                    this.AttributeFormatting = XmlAttributeFormatting.SingleLine;
                    break;
                case XmlAttributeFormatting.SingleLine:
                    this.AttributeFormatting = XmlAttributeFormatting.None;
                    break;
                // Any value outside the three cycled layouts is left as it is.
                default:
                    break;
            }
        }
    }
}
