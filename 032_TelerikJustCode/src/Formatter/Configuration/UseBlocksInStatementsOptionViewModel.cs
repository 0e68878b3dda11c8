/*
 * Backs the block-usage option as a three-state choice. ToggleValue advances Value through
 * DoNotAddBlock, AddBlockOnMultilineOperations and AddBlockForEveryOperation, then wraps back to
 * the start, while ClickedCommand only marks the option as selected. Value and IsSelected belong
 * to the generic CodeStyleOptionViewModel base.
 */
using System;
using Telerik.JustCode.ComponentModel;
using Telerik.JustCode.UserInterface.Configuration;
using Telerik.JustCode.Settings.Options;
using Telerik.JustCode.CodeStyleSettings.General;

namespace Telerik.JustCode.Formatter.Configuration
{
	public class UseBlocksInStatementsOptionViewModel : CodeStyleOptionViewModel<BlockUsageBehavior>
    {
        #region Constructor
		public UseBlocksInStatementsOptionViewModel(CodeStyleOptionUIMetadata formatterOption, StringBasedSettingsOption<BlockUsageBehavior> option, Func<string, string> formatPreviewText,
            IConfigurationDialog configurationDialog)
            : base(formatterOption, option, formatPreviewText, configurationDialog)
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
            // Example: starting from AddBlockForEveryOperation, one toggle gives DoNotAddBlock and
            // the next gives AddBlockOnMultilineOperations.
            switch (Value)
            {
                case BlockUsageBehavior.DoNotAddBlock:
                    {
                        Value = BlockUsageBehavior.AddBlockOnMultilineOperations;
                        break;
                    }

                case BlockUsageBehavior.AddBlockOnMultilineOperations:
                    {
                        Value = BlockUsageBehavior.AddBlockForEveryOperation;
                        break;
                    }

                case BlockUsageBehavior.AddBlockForEveryOperation:
                    {
                        Value = BlockUsageBehavior.DoNotAddBlock;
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
