namespace Telerik.JustCode.Services
{
    /// <summary>
    /// Where an entry stands in a menu: its group, and its priority within the group.
    /// </summary>
    public struct DynamicMenuEntryLocation
    {
        public DynamicMenuEntryLocation(int group, int priority)
            : this()
        {
            this.Group = group;
            this.Priority = priority;
        }

        public int Group { get; private set; }

        public int Priority { get; private set; }
    }
}
