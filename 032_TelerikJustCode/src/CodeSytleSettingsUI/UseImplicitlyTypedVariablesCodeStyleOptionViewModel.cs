/*
 * Backs the implicit-typing option as a three-state choice. ToggleValue advances Value from Never
 * to ForBuiltInTypes to Always and then back to Never, while ClickedCommand only marks the option
 * as selected. Value and IsSelected belong to the generic CodeStyleOptionViewModel base, which
 * receives the metadata, option, preview formatter and dialog unchanged.
 */
using System;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.ComponentModel;
using Telerik.JustCode.Formatter.Configuration;
using Telerik.JustCode.Settings.Options;
using Telerik.JustCode.UserInterface.Configuration;

namespace Telerik.JustCode.CodeSytleSettingsUI
{
    public class UseImplicitlyTypedVariablesCodeStyleOptionViewModel : CodeStyleOptionViewModel<UseImplicitlyTypedVariableBehavior>
    {
        #region Constructor
        public UseImplicitlyTypedVariablesCodeStyleOptionViewModel(CodeStyleOptionUIMetadata codeStyleOption, StringBasedSettingsOption<UseImplicitlyTypedVariableBehavior> option, 
            Func<string, string> formatPreviewText, IConfigurationDialog configurationDialog)
            : base(codeStyleOption, option, formatPreviewText, configurationDialog)
        {
            // A click selects the option without changing its value.
            this.ClickedCommand = new DelegateCommand(() => { IsSelected = true; });
        }
        #endregion

        #region Properties
        public DelegateCommand ClickedCommand
        {
            get;
            set;
        }
        /// <summary>
        /// Bindings that read Preview get an empty string for every value.
        /// </summary>
        public string Preview
        {
            get
            {
                return string.Empty;
            }
        }
        #endregion

        #region Public Mehtods
        public override void ToggleValue()
        {
            switch (Value)
            {
                // Example: from Always one toggle gives Never, and two more toggles reach Always
                // again.
                case UseImplicitlyTypedVariableBehavior.Never:
                    {
                        Value = UseImplicitlyTypedVariableBehavior.ForBuiltInTypes;
                        break;
                    }

                case UseImplicitlyTypedVariableBehavior.ForBuiltInTypes:
                    {
                        Value = UseImplicitlyTypedVariableBehavior.Always;
                        break;
                    }

                case UseImplicitlyTypedVariableBehavior.Always:
                    {
                        Value = UseImplicitlyTypedVariableBehavior.Never;
                        break;
                    }

                // A value outside the three known states is left unchanged.
                default:
                    break;
            }
        }

        #endregion
    }
}
