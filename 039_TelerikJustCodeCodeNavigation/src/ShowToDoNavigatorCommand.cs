using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;

using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Services;
using Telerik.JustCode.UserInterface.Commands;
using Telerik.JustCode.UserInterface.Icons;
using Telerik.JustCode.CodeNavigation.UI;

namespace Telerik.JustCode.CodeNavigation
{
	/// <summary>
	/// Command that opens the ToDo navigator window.
	/// </summary>
    [Export(typeof(JustCodeCommand))]
    public class ShowToDoNavigatorCommand : JustCodeCommand
    {
        /// <summary>
        /// Exposed as a static field so other code can refer to this command by the same string
        /// that Identifier returns.
        /// </summary>
        public static readonly string CommandIdentifier = "ShowToDoNavigator";

        #region Present

        public override int VSCommandId
        {
            get
            {
                return 127;
            }
        }
        
        public override CommandKeyMappingWindowSection KeyMappingWindowSection
        {
            get
            {
                return CommandKeyMappingWindowSection.ThisWindow;
            }
        }

        public override string Identifier
        {
            get
            {
                return CommandIdentifier;
            }
        }

        public override string Text
        {
            get
            {
                return SRL.ShowToDoNavigatorCommandText;
            }
        }

        public override string Tooltip
        {
            get 
            {
                return SRL.ShowToDoNavigatorCommandTooltip; 
            }
        }

        public override Image Icon
        {
            get { return JustCodeIcons.LoadIcon("todo-navigator.png"); }
        }

        public override IEnumerable<JustCodeCommandMenuEntry> DynamicMenuEntryLocations
        {
            get
            {
                yield return new JustCodeCommandMenuEntry(WindowsSubMenu.Instance, 100, 200);
            }
        }       
        #endregion

        public override bool CanExecute(IJustCodeServiceContainer serviceContainer)
        {
            var codeNavigationModule = serviceContainer.GetService<ToDoNavigatorUI>();

            if (codeNavigationModule != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Looks the service up again rather than keeping the one from CanExecute, and does nothing
        /// when it is missing.
        /// </summary>
        protected override void OnExecute(IJustCodeServiceContainer serviceContainer)
        {
            var codeNavigationModule = serviceContainer.GetService<ToDoNavigatorUI>();

            if (codeNavigationModule != null)
            {
                codeNavigationModule.ShowToDoNavigatorWindow();
            }
        }
    }
}
