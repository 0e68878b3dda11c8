using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CodeStyleSettings.General;

namespace Telerik.JustCode.Formatter.JavaScript
{
    /// <summary>
    /// Represents the actions that should be done during formatting.
    /// </summary>
    public class JavaScriptCodeFormattingActions
    {
        /// <summary>
        /// Gets or sets the wrap action.
        /// </summary>
        /// <value>
        /// The wrap action.
        /// </value>
        public System.Action<Node, Node, LearnableBoolCodeStyleOption> Wrap { get; set; }

        /// <summary>
        /// Gets or sets the un wrap action.
        /// </summary>
        /// <value>
        /// The un wrap action.
        /// </value>
        public System.Action<Node, Node, LearnableBoolCodeStyleOption> UnWrap { get; set; }

        /// <summary>
        /// Gets or sets the space action.
        /// </summary>
        /// <value>
        /// The space action.
        /// </value>
        public System.Action<Node, Node, LearnableBoolCodeStyleOption> Space { get; set; }

        /// <summary>
        /// Gets or sets the min empty lines action.
        /// </summary>
        /// <value>
        /// The min empty lines action.
        /// </value>
        public System.Action<Node, Node, int> MinEmptyLines { get; set; }

        /// <summary>
        /// Gets or sets the max empty lines action.
        /// </summary>
        /// <value>
        /// The max empty lines action.
        /// </value>
        public System.Action<Node, Node, int> MaxEmptyLines { get; set; }
    }
}
