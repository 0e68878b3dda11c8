namespace Telerik.JustCode.ComponentModel
{
    /// <summary>
    /// What the group nodes of a find results view share: whether a new group starts expanded.
    /// </summary>
    public class FindResultsGroupProperties
    {
        public bool IsExpandedByDefault { get; set; }
    }
}
