namespace Telerik.JustCode.Settings
{
    /// <summary>
    /// Marks an object that SettingsDifferMerger diffs and merges member by member, over its data members.
    /// </summary>
    public interface IStandardDiffMergeStrategy
    {
    }
}
