namespace Telerik.JustCode.Services
{
    /// <summary>
    /// Places a command in a menu, in a group of the menu and at a priority within the group.
    /// </summary>
    public class JustCodeCommandMenuEntry
    {
        public JustCodeCommandMenuEntry(DynamicMenu menu, int group, int priority)
        {
            this.Menu = menu;
            this.Location = new DynamicMenuEntryLocation(group, priority);
        }

        public DynamicMenu Menu { get; private set; }

        public DynamicMenuEntryLocation Location { get; private set; }
    }
}
