/*
 * Drives the main wrap-shape choice of a setting: single line, wrapped, multiline indented,
 * multiline, or both multiline bits. WrapStyle exposes only those shape bits. Writing it replaces
 * just those bits inside Value, so extra flags such as FirstIncluded or Aligned survive.
 * ToggleValue steps through the five shapes in a fixed cycle. Every Value notification is followed
 * by a Preview notification.
 */
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.ComponentModel;
using Telerik.JustCode.Settings.Options;
using Telerik.JustCode.UserInterface.Configuration;
using System;

namespace Telerik.JustCode.Formatter.Configuration
{
    public class WrapStyleFormatterOptionViewModel : CodeStyleOptionViewModel<WrapStyle>
    {
        #region WrapStyle  options

        private WrapStyle wrapStyle;
        public DelegateCommand ClickedCommand { get; set; }

        public string Preview
        {
            get
            {
                return formatPreviewText(codeStyleOption.SelectedPreview);
            }
        }

        public WrapStyle WrapStyle
        {
            get
            {
                return this.wrapStyle;
            }

            set
            {

                // The setter never compares with the old value. Every assignment rewrites Value
                // and raises WrapStyle.
                this.wrapStyle = value;
                this.SetValue(value);
                OnPropertyChanged("WrapStyle");
            }
        }
        #endregion

        public WrapStyleFormatterOptionViewModel(
            CodeStyleOptionUIMetadata formatterOption,
            StringBasedSettingsOption<WrapStyle> option,
            Func<string, string> formatPreviewText,
            IConfigurationDialog configurationDialog)
            : base(formatterOption, option, formatPreviewText, configurationDialog)
        {

            ClickedCommand = new DelegateCommand(() => this.IsSelected = true);
            // Caches the shape bits of the stored value. The rest of Value is kept only in the
            // base class.
            wrapStyle = GetWrapStyleValueOnly(this.Value);
        }

        /// <summary>
        /// Clears the old shape bits and ORs in the new ones. For example, Wrap|FirstIncluded set
        /// to MultilineIndented becomes MultilineIndented|FirstIncluded.
        /// </summary>
        private void SetValue(WrapStyle value)
        {
            var oldValue = GetWrapStyleValueOnly(Value);
            var newValue = GetWrapStyleValueOnly(value);

            Value = Value.ClearFlag(oldValue) | newValue;
        }

        /// <summary>
        /// SingleLine dominates and is returned alone. Otherwise the result is the union of the
        /// Wrap, MultilineIndented and Multiline bits present, and None if there are none.
        /// </summary>
        private WrapStyle GetWrapStyleValueOnly(WrapStyle value)
        {
            if (value.HasFlag(WrapStyle.SingleLine))
            {
                return WrapStyle.SingleLine;
            }

            var result = WrapStyle.None;
            if (value.HasFlag(WrapStyle.Wrap))
            {
                result |= WrapStyle.Wrap;
            }

            if (value.HasFlag(WrapStyle.MultilineIndented))
            {
                result |= WrapStyle.MultilineIndented;
            }

            if (value.HasFlag(WrapStyle.Multiline))
            {
                result |= WrapStyle.Multiline;
            }

            return result;
        }

        /// <summary>
        /// Hooks the notification itself, so any path that changes Value also refreshes Preview.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == "Value")
            {
                base.OnPropertyChanged("Preview");
            }
        }

        /// <summary>
        /// The cycle is SingleLine, Wrap, MultilineIndented, Multiline,
        /// MultilineIndented|Multiline, then back to SingleLine. Any other combination, such as
        /// None, is left unchanged.
        /// </summary>
        public override void ToggleValue()
        {
            switch (WrapStyle)
            {
                case WrapStyle.SingleLine:
                    WrapStyle = WrapStyle.Wrap;
                    break;
                case WrapStyle.Wrap:
                    WrapStyle = WrapStyle.MultilineIndented;
                    break;
                case WrapStyle.Multiline:
                    WrapStyle = WrapStyle.MultilineIndented | WrapStyle.Multiline;
                    break;
                case WrapStyle.MultilineIndented:
                    WrapStyle = WrapStyle.Multiline;
                    break;
                case WrapStyle.MultilineIndented | WrapStyle.Multiline:
                    WrapStyle = WrapStyle.SingleLine;
                    break;
            }
        }
    }
}
