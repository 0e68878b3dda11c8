using System;
using Telerik.JustCode.UserInterface;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// A tool window that the package registers: its pane type and the GUID the IDE knows it by.
    /// </summary>
    public class ToolWindowInfo
    {
        public static readonly ToolWindowInfo FindUsagesInfo = new ToolWindowInfo(typeof(FindUsagesToolWindow));

        public static readonly ToolWindowInfo ToDoNavigator = new ToolWindowInfo(typeof(ToDoNavigatorToolWindow));

        public ToolWindowInfo(Type paneType)
        {
            this.PaneType = paneType;
            this.ID = paneType.GUID;
        }

        public Type PaneType { get; private set; }

        public Guid ID { get; private set; }
    }
}
