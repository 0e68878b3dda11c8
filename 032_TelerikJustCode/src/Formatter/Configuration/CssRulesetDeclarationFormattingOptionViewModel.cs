/*
 * Option view model for the CSS ruleset declaration layout. DeclarationFormatting reads and writes
 * the base Value under its own property name, so the view can bind to it. ToggleValue moves
 * through the three layouts in a fixed order. Each change of value also raises a change for
 * Preview, so the bound preview gets the formatted sample again. Preview passes the option's
 * selected sample through the formatting function that was handed in, and it does this on every
 * read.
 */
using System;
using Telerik.JustCode.CodeStyleSettings.Css;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.ComponentModel;
using Telerik.JustCode.Settings.Options;
using Telerik.JustCode.UserInterface.Configuration;

namespace Telerik.JustCode.Formatter.Configuration
{
    public class CssRulesetDeclarationFormattingOptionViewModel : CodeStyleOptionViewModel<CssRulesetDeclarationFormatting>
    {
        #region Properties

        public CssRulesetDeclarationFormatting DeclarationFormatting
        {
            get
            {
                return Value;
            }
            set
            {
                // The guard means that assigning the current value raises no notice and does not
                // call the base Value setter.
                if (this.Value != value)
                {
                    this.Value = value;
                    this.OnPropertyChanged("DeclarationFormatting");
                }
            }
        }

        #endregion

        #region Construction

        public CssRulesetDeclarationFormattingOptionViewModel(CodeStyleOptionUIMetadata formatterOption, StringBasedSettingsOption<CssRulesetDeclarationFormatting> option, Func<string, string> formatPreviewText, IConfigurationDialog configurationDialog)
            : base(formatterOption, option, formatPreviewText, configurationDialog)
        {
            // The command only marks this option as selected. Clearing the previous selection is
            // left to whichever handler is subscribed to the option.
            this.ClickedCommand = new DelegateCommand(() => this.IsSelected = true);
            DeclarationFormatting = Value;
        }

        #endregion

        #region Commands

        public DelegateCommand ClickedCommand { get; set; }

        #endregion

        public string Preview
        {
            get
            {
                // Not cached: each read formats the sample again with the current settings.
                return this.formatPreviewText(codeStyleOption.SelectedPreview);
            }
        }

        public override void ToggleValue()
        {
            // Cycle: OnOneLine, then OneDeclarationPerLine, then Expand, then back to OnOneLine.
            // Any other value is left unchanged.
            switch (DeclarationFormatting)
            {
                case CssRulesetDeclarationFormatting.OnOneLine:
                    DeclarationFormatting = CssRulesetDeclarationFormatting.OneDeclarationPerLine;
                    break;

                case CssRulesetDeclarationFormatting.OneDeclarationPerLine:
                    DeclarationFormatting = CssRulesetDeclarationFormatting.Expand;
                    break;

                case CssRulesetDeclarationFormatting.Expand:
                    DeclarationFormatting = CssRulesetDeclarationFormatting.OnOneLine;
                    break;
            }
        }

        protected override void OnValueChanged()
        {
            // The base handling runs first, and then Preview is raised so the preview reflects the
            // new layout.
            base.OnValueChanged();
            OnPropertyChanged("Preview");
        }
    }
}
