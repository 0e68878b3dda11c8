namespace Telerik.JustCode.Settings
{
    /// <summary>
    /// An object that computes its own diff and merge. SettingsDifferMerger.Diff(original, modified) calls
    /// modified.DiffWith(original) and SettingsDifferMerger.Merge(baseValue, changes) calls baseValue.MergeWith(changes).
    /// </summary>
    public interface ICustomDiffMergeStrategy
    {
        /// <summary>
        /// Returns what this (modified) instance changes in <paramref name="original"/>, or null when nothing changed.
        /// </summary>
        object DiffWith(object original);

        /// <summary>
        /// Returns a new instance: this one with the changes in <paramref name="other"/> applied.
        /// </summary>
        object MergeWith(object other);
    }
}
