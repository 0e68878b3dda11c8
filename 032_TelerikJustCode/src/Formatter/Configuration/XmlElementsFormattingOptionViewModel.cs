/*
 * Option view model for the layout of XML elements. ElementFormatting exposes the base Value under
 * its own property name and raises a change notice only when the value really changes. ToggleValue
 * moves through the three settings in a fixed order. Preview passes the option's selected sample
 * through the formatting function that was handed in. ClickedCommand marks the option as selected.
 */
using System;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.ComponentModel;
using Telerik.JustCode.Settings.Options;
using Telerik.JustCode.UserInterface.Configuration;

namespace Telerik.JustCode.Formatter.Configuration
{
    public class XmlElementsFormattingOptionViewModel : CodeStyleOptionViewModel<XmlElementFormatting>
    {
        #region Properties

        public XmlElementFormatting ElementFormatting
        {
            get
            {
                return Value;
            }
            set
            {
                // Assigning the current value raises no notice and does not call the base Value
                // setter.
                if (this.Value != value)
                {
                    this.Value = value;
                    this.OnPropertyChanged("ElementFormatting");
                }
            }
        }

        #endregion

        #region Construction

        public XmlElementsFormattingOptionViewModel(CodeStyleOptionUIMetadata formatterOption, StringBasedSettingsOption<XmlElementFormatting> option, Func<string, string> formatPreviewText, IConfigurationDialog configurationDialog)
            : base(formatterOption, option, formatPreviewText, configurationDialog)
        {
            this.ClickedCommand = new DelegateCommand(() => this.IsSelected = true);
            ElementFormatting = Value;
        }

        #endregion

        #region Commands

        public DelegateCommand ClickedCommand { get; set; }

        #endregion

        public string Preview
        {
            get
            {
                // Formatted again on every read; this class raises no Preview notice of its own.
                return this.formatPreviewText(codeStyleOption.SelectedPreview);
            }
        }

        public override void ToggleValue()
        {
            // Cycle: NotSet, then OnOneLine, then Expand, then back to NotSet. Any other value is
            // left unchanged.
            switch (ElementFormatting)
            {
                case XmlElementFormatting.NotSet:
                    ElementFormatting = XmlElementFormatting.OnOneLine;
                    break;

                case XmlElementFormatting.OnOneLine:
                    ElementFormatting = XmlElementFormatting.Expand;
                    break;

                case XmlElementFormatting.Expand:
                    ElementFormatting = XmlElementFormatting.NotSet;
                    break;
            }
        }
    }
}
